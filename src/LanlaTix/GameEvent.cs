using UnityEngine;

namespace LanlaTix {
	/// <summary>
	/// Game Event.
	/// This will contain the data that is associated to the event.
	/// </summary>
	public struct GameEvent {
		public string description; // Description of the event
		public long credit; // amount of the points that this event generates
		public string created; // created date of the event
		public string lastUpdate;// last event update
		string _eventId; // event ID that's associated with this event
		public string name; // Name of the event

		public string eventId { 
			get{ 
				return _eventId;
			} 
			set{ 
				if (value != null) {
					_eventId = value;
				} else {
					_eventId = "-1";
				}
			}
		}

		/// <summary>
		/// Game Event Structure Constructor
		/// </summary>
		/// <param name="description">Description.</param>
		/// <param name="credit">Credit.</param>
		/// <param name="created">Created.</param>
		/// <param name="lastUpdate">Last update.</param>
		/// <param name="eventId">Event ID.</param>
		public GameEvent( string description="", long credit=-1, string created="", string lastUpdate="", string eventId = "-1", string name="" ) {
			this.description = description;
			this.credit = credit;
			this.created = created;
			this.lastUpdate = lastUpdate;
			this.name = name;
			this._eventId = eventId;
		}
	}

	public struct AdChecking {
		public string created;
		public string lastUpdate;
		public long levelMin;
		public long levelMax;
		public int frequency; // how many challenges will be complete before show ad
		public string typeName; // type of ad

		public AdChecking(string creadted="", string lastUpdate="", long levelMin=0, long levelMax=long.MaxValue, int frequency=0, string typeName="" ) {
			this.created = creadted;
			this.lastUpdate = lastUpdate;
			this.levelMin = levelMin;
			this.levelMax = levelMax;
			this.frequency = frequency;
			this.typeName = typeName;
		}
	}
}
