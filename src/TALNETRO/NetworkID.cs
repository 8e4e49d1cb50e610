/*
 * Gives static access to the stored user ID, user access token, app ID and app token, each kept in
 * PlayerPrefs under its own key. When given a null or empty value, the setters for the access
 * token, app ID and app token remember the chain of methods that called them, and a non-empty
 * value clears that record. The user ID setter only logs. RecordAnyIncorrectEmptyKey, called from
 * NetworkRequest.WaitForRequest, sends one analytics event per remembered chain.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.Analytics;

namespace TALNETRO
{
    public class NetworkID
    {
        /// <summary>
        /// Caller chains recorded by TrackEmptyKey, one per key; empty means nothing is recorded.
        /// </summary>
        private static string _functionToSetBlankAppID = string.Empty;
        private static string _functionToSetBlankAppToken = string.Empty;
        private static string _functionToSetBlankAccessToken = string.Empty;

        public static string UserID
        {
            get
            {
                // Getters return an empty string when the key was never stored or was deleted.
                return PlayerPrefs.GetString("SelleLinUserID", string.Empty);
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    TrackEmptyKey("SelleLinUserID");
                }
                
                // An empty value is still stored; tracking only records where it came from.
                PlayerPrefs.SetString("SelleLinUserID", value);
            }
        }

        public static string UserAccessToken
        {
            get
            {
                return PlayerPrefs.GetString("SelleLinUserAccessToken", string.Empty);
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    TrackEmptyKey("SelleLinUserAccessToken");
                }else{
                    _functionToSetBlankAccessToken = string.Empty;
               
                }

                PlayerPrefs.SetString("SelleLinUserAccessToken", value);
            }
        }

        public static string AppID
        {
            get
            {
                return PlayerPrefs.GetString("SelleLinAppID", string.Empty);
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    TrackEmptyKey("SelleLinAppID");
                }else{
                    _functionToSetBlankAppID = string.Empty;
                }
                
                PlayerPrefs.SetString("SelleLinAppID", value );
            }
        }

        public static string AppToken
        {
            get
            {
                return PlayerPrefs.GetString("SelleLinAppToken", string.Empty);
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    TrackEmptyKey("SelleLinAppToken");
                }else{
                    _functionToSetBlankAppToken = string.Empty;  
                }

                PlayerPrefs.SetString("SelleLinAppToken", value);
            }
        }

        /// <summary>
        /// Only the user ID and access token keys are handled, and any other key is ignored;
        /// deleting the access token counts as blanking it, so its caller chain is recorded.
        /// </summary>
        public static void DeleteID(string idKey)
        {
            switch (idKey)
            {
                case "SelleLinUserID":
                    PlayerPrefs.DeleteKey("SelleLinUserID");
                    break;
                case "SelleLinUserAccessToken":
                    PlayerPrefs.DeleteKey("SelleLinUserAccessToken");

                    TrackEmptyKey("SelleLinUserAccessToken");
                    break;
                default:
                    break;
            }
        }

        private static void TrackEmptyKey(string key)
        {
            string backTrack = string.Empty;

            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace();

            if(st != null && st.GetFrame(1) != null)
            {               
                int skipCount = 0;

                // Frame 0 is this method and frame 1 the setter or DeleteID, so names start at
                // frame 2; up to three are joined with dashes, for example A-B-C, and fewer when
                // the stack is shorter.
                for (int i = 2; i < st.FrameCount; i++)
                {
                    if(skipCount < 3)
                    {
                        backTrack += st.GetFrame(i).GetMethod().Name;
                        skipCount++;

                        if(skipCount < 3)
                        {
                            backTrack += "-";
                        }
                    }else
                    {
                        break;
                    }
                }
            }
            PlatformDebugConsole.Print(" ##### IT HAPPENED ##### " + key + " - "+ backTrack, true);

            // Only the three tracked keys keep the chain; for the user ID key it is printed and
            // dropped.
            if(key == "SelleLinUserAccessToken")
            {
                _functionToSetBlankAccessToken = backTrack;
            }else if(key == "SelleLinAppToken")
            {
                _functionToSetBlankAppToken = backTrack;
            }else if(key == "SelleLinAppID")
            {
                _functionToSetBlankAppID = backTrack;
            }
        }
        
        /// <summary>
        /// Each non-empty chain becomes a custom event named after its key plus -EmptyNull, with a
        /// From_Function parameter; the chains are left in place afterwards.
        /// </summary>
        public static void RecordAnyIncorrectEmptyKey()
        {
            if(!string.IsNullOrEmpty(_functionToSetBlankAccessToken))
            {      
                Analytics.CustomEvent("SelleLinUserAccessToken" + "-EmptyNull", new Dictionary<string, object>
                {
                    {"From_Function", _functionToSetBlankAccessToken},
                });
            }

            if(!string.IsNullOrEmpty(_functionToSetBlankAppToken))
            {      
                Analytics.CustomEvent("SelleLinAppToken" + "-EmptyNull", new Dictionary<string, object>
                {
                    {"From_Function", _functionToSetBlankAppToken},
                });
            }

            if(!string.IsNullOrEmpty(_functionToSetBlankAppID))
            {      
                Analytics.CustomEvent("SelleLinAppID" + "-EmptyNull", new Dictionary<string, object>
                {
                    {"From_Function", _functionToSetBlankAppID},
                });
            }
        }
    }
}
