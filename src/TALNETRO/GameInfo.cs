/*
 * Wraps a GameId and gives it binary-serialization support plus several string lookups: an id
 * string, a game name, a score event key and a character-bonus event key. Each public property
 * forwards Id to a private switch. An id that a switch does not list yields an empty string, and
 * Slot001 has no event keys. Id is the only state, so serialization writes and reads just that one
 * value.
 */
using System;
using System.Runtime.Serialization;
using TALNETRO;

namespace TALNETRO
{
	[Serializable()]
	public class GameInfo : ISerializable
	{
		public GameId Id;

		//Serialization function.
		public GameInfo(SerializationInfo info, StreamingContext context)
		{
			// The "id" name here must match the one written in GetObjectData, or deserialization
			// cannot find the value.
			Id = (GameId)info.GetValue ("id", typeof(GameId));
		}
		
		//Serialization function.
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("id", Id);
		}

		/// <summary>
		/// Slot001 is the only id treated as a slot.
		/// </summary>
		public bool IsSlot
		{
			get
			{
				switch (Id)
				{
				case GameId.Slot001: 
					return true;
				}

				return false;
			}
		}

		public string IdAsString
		{
			get
			{
				return GameIdToString(Id);
			}
		}
		public string GameName
		{
			get
			{
				return GameNameFromId(Id);
			}
		}

		public string ScoreEventID
		{
			get
			{
				return GetScoreEventID(Id);
			}
		}

		public string CharacterBonusEvent
		{
			get
			{
				return GetCharacterBonus (Id);
			}
		}

		#region PRIVATE
		/// <summary>
		/// These are fixed literals, not built from the game name. Several do not follow the
		/// "Name-ScoreEvent" pattern, so renaming a GameId leaves its score key as it is. Slot001
		/// and any unlisted id return an empty string.
		/// </summary>
		private string GetScoreEventID(GameId gameId)
		{
			string scoreID = String.Empty;
			switch(gameId)
			{
			case GameId.BubblingAbyss: scoreID = "eid_1969_v1_2"; break;
			case GameId.GustyGrove: scoreID = "GustyGrove-HitWall"; break;
			case GameId.BeamingBoxes: scoreID = "CrazyCrane-StackedBlock"; break;
			case GameId.RalteVel: scoreID = "RalteVel-Checkpoint"; break;
			case GameId.KineticConsole: scoreID = "PipeStripes-SolveAnyPuzzle"; break;
			case GameId.CreationStation: scoreID = "CreationStation-ScoreEvent"; break;
			case GameId.ChronoCombine: scoreID = "ChronoCombine-ScoreEvent"; break;
			case GameId.RoverRanger: scoreID = "RoverRanger-ScoreEvent"; break;
			case GameId.GalacticGateways: scoreID = "GalacticGateways-ScoreEvent"; break;
			case GameId.SimpleStrider: scoreID = "SimpleStrider-ScoreEvent"; break;
			case GameId.DepthDodge: scoreID = "DepthDodge-ScoreEvent"; break;
			case GameId.OuterOrbit: scoreID = "OuterOrbit-ScoreEvent"; break;
			case GameId.TerraRova: scoreID = "TerraRova-ScoreEvent"; break;
			case GameId.ThrustVector: scoreID = "ThrustVector-ScoreEvent"; break;
			case GameId.TotalRecall: scoreID = "TotalRecall-ScoreEvent"; break;
			case GameId.MiniGame: scoreID = "GameDaringDescent-ScoreEvent"; break;
			}

			return scoreID;
		}

		/// <summary>
		/// This is the same kind of literal table as the score keys. MiniGame keys use the
		/// "GameDaringDescent" prefix, and Slot001 returns an empty string.
		/// </summary>
		private string GetCharacterBonus(GameId gameId)
		{
			string eventStr = String.Empty;
			switch(gameId)
			{
			case GameId.BubblingAbyss: eventStr = "BubblingAbyss-CharacterBonus"; break;
			case GameId.GustyGrove: eventStr = "GustyGrove-CharacterBonus"; break;
			case GameId.BeamingBoxes: eventStr = "BeamingBoxes-CharacterBonus"; break;
			case GameId.RalteVel: eventStr = "RalteVel-CharacterBonus"; break;
			case GameId.KineticConsole: eventStr = "KineticConsole-CharacterBonus"; break;
			case GameId.CreationStation: eventStr = "CreationStation-CharacterBonus"; break;
			case GameId.ChronoCombine: eventStr = "ChronoCombine-CharacterBonus"; break;
			case GameId.RoverRanger: eventStr = "RoverRanger-CharacterBonus"; break;
			case GameId.GalacticGateways: eventStr = "GalacticGateways-CharacterBonus"; break;
			case GameId.SimpleStrider: eventStr = "SimpleStrider-CharacterBonus"; break;
			case GameId.DepthDodge: eventStr = "DepthDodger-CharacterBonus"; break;
			case GameId.OuterOrbit: eventStr = "OuterOrbit-CharacterBonus"; break;
			case GameId.TerraRova: eventStr = "TerraRova-CharacterBonus"; break;
			case GameId.ThrustVector: eventStr = "ThrustVector-CharacterBonus"; break;
			case GameId.TotalRecall: eventStr = "TotalRecall-CharacterBonus"; break;
			case GameId.MiniGame: eventStr = "GameDaringDescent-CharacterBonus"; break;
			}
			
			return eventStr;
		}

		/// <summary>
		/// This matches GameIdToString except for MiniGame. For MiniGame, a non-empty
		/// SpecialiOSName from MiniGameProperties takes precedence; otherwise the name is
		/// "DaringDescent". SpecialiOSName is called a second time to fetch the value.
		/// </summary>
		private string GameNameFromId(GameId gameId)
		{
			string gameName = String.Empty;
			switch(gameId)
			{
			case GameId.BubblingAbyss: gameName = "BubblingAbyss"; break;
			case GameId.GustyGrove: gameName = "GustyGrove"; break;
			case GameId.BeamingBoxes: gameName = "BeamingBoxes"; break;
			case GameId.RalteVel: gameName = "RalteVel"; break;
			case GameId.KineticConsole: gameName = "KineticConsole"; break;
			case GameId.CreationStation: gameName = "CreationStation"; break;
			case GameId.ChronoCombine: gameName = "ChronoCombine"; break;
			case GameId.GalacticGateways: gameName = "GalacticGateways"; break;
			case GameId.SimpleStrider: gameName = "SimpleStrider"; break;
			case GameId.RoverRanger: gameName = "RoverRanger"; break;
			case GameId.DepthDodge: gameName = "DepthDodge"; break;
			case GameId.OuterOrbit: gameName = "OuterOrbit"; break;
			case GameId.TerraRova: gameName = "TerraRova"; break;
			case GameId.ThrustVector: gameName = "ThrustVector"; break;
			case GameId.TotalRecall: gameName = "TotalRecall"; break;
			case GameId.Slot001: gameName = "Slot001"; break;
			case GameId.MiniGame: 
				if(!String.IsNullOrEmpty(MiniGameProperties.Instance.SpecialiOSName())) gameName = MiniGameProperties.Instance.SpecialiOSName();
				else gameName = "DaringDescent";
				break;
			}
			
			return gameName;
		}

		/// <summary>
		/// This differs from GameNameFromId only for MiniGame, which becomes "GameDaringDescent",
		/// the same prefix its event keys use.
		/// </summary>
		private string GameIdToString(GameId gameId)
		{
			string gameName = string.Empty;
			switch(gameId)
			{
			case GameId.BubblingAbyss: gameName = "BubblingAbyss"; break;
			case GameId.GustyGrove: gameName = "GustyGrove"; break;
			case GameId.BeamingBoxes: gameName = "BeamingBoxes"; break;
			case GameId.RalteVel: gameName = "RalteVel"; break;
			case GameId.KineticConsole: gameName = "KineticConsole"; break;
			case GameId.CreationStation: gameName = "CreationStation"; break;
			case GameId.ChronoCombine: gameName = "ChronoCombine"; break;
			case GameId.GalacticGateways: gameName = "GalacticGateways"; break;
			case GameId.SimpleStrider: gameName = "SimpleStrider"; break;
			case GameId.RoverRanger: gameName = "RoverRanger"; break;
			case GameId.DepthDodge: gameName = "DepthDodge"; break;
			case GameId.OuterOrbit: gameName = "OuterOrbit"; break;
			case GameId.TerraRova: gameName = "TerraRova"; break;
			case GameId.ThrustVector: gameName = "ThrustVector"; break;
			case GameId.TotalRecall: gameName = "TotalRecall"; break;
			case GameId.Slot001: gameName = "Slot001"; break;
			case GameId.MiniGame: gameName = "GameDaringDescent"; break;
			}
			
			return gameName;
		}
		#endregion
	}
}
