/*
 * Holds the one current booster in a lazily created singleton and derives its multiplier, display
 * name, remaining time and the booster type a level grants. Reading or setting ActiveBooster runs
 * the expiry check. That check drops an active booster once its expiry time has passed or
 * CheatCatchManager reports it expired. It then removes the PlayerPrefs cache entry and saves the
 * booster state through OfflineCache.
 */
using System;
using UnityEngine;

namespace TALNETRO
{
	public class BoosterManager{
		private Booster _booster;

		BoosterManager()
		{

		}

		/// <summary>
		/// Only active boosters are checked; an inactive booster is kept as it is.
		/// </summary>
		private void ClearBoosterCache()
		{
			if (_booster != null && _booster.Active) {
				bool expried = _booster.ExpirationTime <= DateTime.UtcNow;
				if (!expried) {
					expried = CheatCatchManager.Instance.IsBoosterExpiredCheatCatcher (_booster.Type, _booster.AcceptedTime, _booster.ExpirationTime);
				}
				if (expried) {
					_booster.Active = false;
					_booster.Type = BoosterType.NONE;
					_booster = null;
					PlayerPrefs.DeleteKey ("BigTimeOfflineBoosterCache");
					OfflineCache.Instance.SaveBoosterOnly ("bigtime-offline");
				}
			}
		}

		public Booster ActiveBooster{
			get{
				ClearBoosterCache ();
				return _booster;
			}
			set{
				_booster = value;
				ClearBoosterCache ();
			}
		}

		public static BoosterManager Instance
		{
			get
			{
				return Nested.Instance;
			}
		}
		
		/// <summary>
		/// The static field is created on first access to Instance, which delays construction until
		/// the singleton is needed.
		/// </summary>
		private class Nested
		{
			internal static readonly BoosterManager Instance = new BoosterManager();
		}

		/// <summary>
		/// Returns 1 as the neutral multiplier when there is no booster; it reads ActiveBooster, so
		/// the expiry check runs first.
		/// </summary>
		public int Influence
		{
			get{
				if (ActiveBooster == null || ActiveBooster.Type == BoosterType.NONE) {
					return 1;
				} else {
					return ActiveBooster.Influence;
				}
			}
		}

		/// <summary>
		/// Reads _booster directly and so skips the expiry check that ActiveBooster performs.
		/// </summary>
		public float GetActiveBoosterTimeSeconds() {
			if (_booster == null || _booster.Type == BoosterType.NONE) { 
				return 0;
	        } else {
	            return (float)(_booster.ExpirationTime - System.DateTime.UtcNow).TotalSeconds;
			}
	    }
		
		public string GetBoosterName() {
			if (_booster == null || _booster.Type == BoosterType.NONE) { 
				return "None";
	        } else {
				switch(_booster.Type) {
				case BoosterType.SUPER:
				case BoosterType.SUPER2X:
				case BoosterType.SUPER3X:
				case BoosterType.SUPER4X:
				case BoosterType.SUPER5X:
				case BoosterType.SUPER6X:
				case BoosterType.SUPER7X:
					return "Super";
				case BoosterType.MEGA:
				case BoosterType.MEGA2X:
				case BoosterType.MEGA3X:
				case BoosterType.MEGA4X:
				case BoosterType.MEGA5X:
				case BoosterType.MEGA6X:
				case BoosterType.MEGA7X:
					return "Mega";
				case BoosterType.EPIC:
				case BoosterType.EPIC2X:
				case BoosterType.EPIC3X:
				case BoosterType.EPIC4X:
				case BoosterType.EPIC5X:
				case BoosterType.EPIC6X:
				case BoosterType.EPIC7X:
					return "Epic";
				}
				return "None"; 
			}
		}

		/// <summary>
		/// Above level 6 the type cycles by level mod 5: 10 → 0 → EPIC, 12 → 2 (even) → MEGA, 13 →
		/// 3 → SUPER. Levels 2–3 give SUPER, 4–5 give MEGA, and every other level up to 6 gives
		/// EPIC.
		/// </summary>
		public BoosterType GetBoosterForNextLevel(long currentLevel) {
			if (currentLevel > 6) {
				long checkNum = currentLevel % 5;
				if (checkNum == 0) {
					return  BoosterType.EPIC;
				} else if (checkNum%2 == 0) {
				return BoosterType.MEGA;
				} else {
					return  BoosterType.SUPER;
				}
			} else {
			   if (currentLevel == 2 || currentLevel == 3) {
				   return BoosterType.SUPER;
			   }else if (currentLevel == 4 || currentLevel == 5) {
					return BoosterType.MEGA;
				}
				return BoosterType.EPIC;
			}

	    }
		
		/// <summary>
		/// Hours appear only when above zero, while minutes and seconds are always two digits. For
		/// example, 1 h 5 m 3 s gives "01h 05m 03s" and 45 s gives "00m 45s". TimeSpan.Hours leaves
		/// out whole days.
		/// </summary>
		public string GetActiveBoosterTimeString() {
			if (_booster == null || _booster.Type == BoosterType.NONE) { 
				return string.Empty;
			}
	        
	        TimeSpan time = _booster.ExpirationTime - System.DateTime.UtcNow;

			string timeStr = string.Empty;
			
			if(time.Hours > 9 ) {
				timeStr+= time.Hours + "h ";
	        } else if (time.Hours > 0) { 
				timeStr += "0" + time.Hours + "h ";
	        }

			if(time.Minutes > 9 ) {
				timeStr+= time.Minutes + "m ";
	        } else if (time.Minutes > 0) { 
				timeStr += "0" + time.Minutes + "m ";
	        } else { 
				timeStr += "00m ";
	        }

			if(time.Seconds > 9 ) {
				timeStr+= time.Seconds + "s";
	        } else if (time.Seconds > 0) { 
				timeStr += "0" + time.Seconds + "s";
			} else {
				timeStr +=  "00s";
	        }

			return timeStr;
	    }
	} //class
}
