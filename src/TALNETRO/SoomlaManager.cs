/*
 * Starts crash tracking once per run, tied to the current network user ID, through one component
 * that is found in the scene or created on demand.
 */
using UnityEngine;
using Soomla.Traceback;

namespace TALNETRO
{
	public class SoomlaManager : MonoBehaviour
	{
#region Variables
		private static SoomlaManager _instance;
		private bool _initalized = false;
        private string _appKey = "YOUR_SOOMLA_APP_KEY";
#endregion

#region  Properties
        /// <summary>
        /// Returns the scene's existing instance, or creates a new GameObject carrying one when
        /// none is found.
        /// </summary>
        public static SoomlaManager Instance
		{
			get {
				if(_instance == null)
				{
					_instance = FindObjectOfType(typeof(SoomlaManager)) as SoomlaManager;
					if (_instance == null)
					{
                        _instance = new GameObject("SoomlaManager").AddComponent<SoomlaManager>();
					}
				}  
				return _instance;
			}
		}
#endregion

        /// <summary>
        /// Does nothing while the user ID is empty, so it can be called again later. _initalized
        /// then stops any repeat initialization.
        /// </summary>
        public void StartTracking()
        {
            if (!_initalized && _appKey != string.Empty)
            {
                string userId = NetworkID.UserID;
                if (userId != string.Empty)
                {                    
                    SoomlaTraceback.InitializeWithUserId(_appKey, userId);
                    _initalized = true;
                }
            }
        }
	}
}
