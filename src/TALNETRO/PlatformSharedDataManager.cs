using System.Collections.Generic;
using UnityEngine;
using LanlaTix;

namespace TALNETRO
{
    /// <summary>
    /// Keeps the SharedAppData records of the users logged in on this device (one per user id, in
    /// PlayerPrefs) and which of them is the current user. The platform's apps share these records, so a
    /// login saved by one can be taken up by another.
    /// </summary>
    public class PlatformSharedDataManager
    {
        private const string DATA_VERSION = "1";
        private const string DATA_KEY = "BigTimeSharedAppData_";
        private const string CURRENT_USER_KEY = "BigTimeSharedCurrentUser";
        private const string FB_USER_KEY = "BigTimeSharedFBUserID";

        private Dictionary<string, SharedAppData> _users = new Dictionary<string, SharedAppData>();

        public static PlatformSharedDataManager Instance
        {
            get { return Nested.instance; }
        }

        /// <summary>
        /// True while a current user's record is kept.
        /// </summary>
        public bool UsingSharedKey
        {
            get { return PlayerPrefs.HasKey(CURRENT_USER_KEY); }
        }

        /// <summary>
        /// The Facebook user id of the last Facebook login, or "null".
        /// </summary>
        public string SavedFBUserID
        {
            get { return PlayerPrefs.GetString(FB_USER_KEY, "null"); }
            set { PlayerPrefs.SetString(FB_USER_KEY, value); }
        }

        /// <summary>
        /// When this app holds no login, takes the current user's ids from the shared record so the stored
        /// login is used. The record stays current only once that user is set again, so ids the server no
        /// longer takes are not restored twice.
        /// </summary>
        public bool AutomaticallyLogInCurrentUser()
        {
            if (NetworkID.UserID != string.Empty && NetworkID.UserAccessToken != string.Empty)
            {
                return false;
            }

            SharedAppData user = GetUserWithUserID(PlayerPrefs.GetString(CURRENT_USER_KEY, string.Empty));
            PlayerPrefs.DeleteKey(CURRENT_USER_KEY);
            if (user == null || user.AccessToken == "null")
            {
                return false;
            }

            NetworkID.AppID = user.AppID;
            NetworkID.AppToken = user.AppToken;
            NetworkID.UserID = user.UserID;
            NetworkID.UserAccessToken = user.AccessToken;
            return true;
        }

        public SharedAppData GetUserWithUserID(string userId)
        {
            if (string.IsNullOrEmpty(userId))
            {
                return null;
            }

            SharedAppData user;
            if (!_users.TryGetValue(userId, out user))
            {
                string data = PlayerPrefs.GetString(DATA_KEY + userId, string.Empty);
                if (data == string.Empty)
                {
                    return null;
                }
                user = new SharedAppData();
                user.LoadWithData(DATA_VERSION, data);
                _users[userId] = user;
            }
            return user;
        }

        public void SetCurrentUser(string appId, string appToken, string userId, string accessToken)
        {
            SharedAppData user = GetUserWithUserID(userId);
            if (user == null)
            {
                user = new SharedAppData();
                _users[userId] = user;
            }

            user.AppID = appId;
            user.AppToken = appToken;
            user.UserID = userId;
            user.AccessToken = accessToken;
            PlayerPrefs.SetString(CURRENT_USER_KEY, userId);
            Save(user);
        }

        /// <summary>
        /// Merges the server's user data into the current user's record: the server wins when it is ahead
        /// of the record, otherwise the record's values are laid over it. Returns the user info to show.
        /// </summary>
        public UserInfo SyncCurrentUserInfo(UserInfo userInfo, UserRefInfo userRefInfo, UserDailyInfo userDailyInfo)
        {
            SharedAppData user = GetUserWithUserID(NetworkID.UserID);
            if (user == null)
            {
                return userInfo;
            }

            if (user.IsServerTimeAhead(userInfo))
            {
                user.SetUserInfoWithServer(userInfo, userRefInfo, userDailyInfo);
            }
            else
            {
                user.MergeServerInfoWithSharedData(userInfo, userRefInfo, userDailyInfo);
            }
            Save(user);
            return user.userInfoData;
        }

        public void LogOutCurrentUser()
        {
            PlayerPrefs.DeleteKey(CURRENT_USER_KEY);
            SavedFBUserID = "null";
        }

        private void Save(SharedAppData user)
        {
            PlayerPrefs.SetString(DATA_KEY + user.UserID, user.GetCombinedDataString());
        }

        private class Nested
        {
            internal static readonly PlatformSharedDataManager instance = new PlatformSharedDataManager();
        }
    }
}
