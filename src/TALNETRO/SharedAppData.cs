/*
 * Keeps one player's app state (IDs, tokens, ticket counts, social flags, booster, level XP,
 * challenge progress and share countdowns) and moves it between a save string, device storage,
 * game managers and server user info. GetCombinedDataString encrypts each field with KEY_1/KEY_2
 * and joins them with commas; LoadWithData reads them back by position. UpdateData pulls live
 * values from PlayerProfile, PlayerPrefs and the managers, and reports whether a save is needed.
 * updateDataWithNewData merges another instance into this one. SetImportantClientData pushes saved
 * values back onto the device after login. The literal "null" marks an unset text field and -1 an
 * unset count, and RefreshUserInfoWithData copies only values that are set onto userInfoData, so
 * userInfoData has to be assigned before any method that calls it.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using System.Collections.Generic;

namespace TALNETRO
{
    /// <summary>
    /// Shared app data within the bigtime app.
    /// </summary>
    public class SharedAppData {
        /// <summary>
        /// Password and salt passed to every Encrypt and Decrypt call in GetCombinedDataString and
        /// LoadWithData. Both methods must use the same pair or saved strings will not round-trip.
        /// </summary>
        private const string KEY_1 = "<encryption-key>";
        private const string KEY_2 = "<shared-data-salt>";

        /// <summary>
        /// Text fields start as the literal string "null" rather than a null reference, and the
        /// checks throughout the class compare against that literal.
        /// </summary>
        public string AppID = "null";
        public string AppToken = "null";
        public string UserID = "null";
        public string AccessToken = "null";

        public string LastSaveTime = "null";
        /// <summary>
        /// -1 means no known ticket count. RefreshUserInfoWithData skips -1 so that a server value
        /// already on userInfoData is kept.
        /// </summary>
        public long DrawTickets = -1;
        public bool FollowedTwitter;
        public bool DailyViewed;
        public bool LikedFacebook;
        /// <summary>
        /// 0 means no booster. UpdateData resets it to 0 when BoosterManager has no active booster,
        /// and RefreshUserInfoWithData does not copy 0.
        /// </summary>
        public int BoosterType;
        /// <summary>
        /// Written from booster.ExpirationTime.ToString() in UpdateData, and later read with
        /// DateTime.ParseExact and the pattern "MM/dd/yyyy HH:mm:ss". The stored text has to have
        /// that exact shape or parsing throws a FormatException.
        /// </summary>
        public string BoosterExpireTime = "null";
        public bool UsedReferralCode;
        public string UserType = "null";
        public string UserEmail = "null";
        public string UserPass = "null";
        /// <summary>
        /// UTC day in yyyy-MM-dd form. UpdateData sets it whenever a booster is active, and
        /// ReceivedDailyToday compares it as plain text with today's date.
        /// </summary>
        public string LastDayBoostReceived = "null";
        
        public int BoosterInfluence;
        /// <summary>
        /// Same -1 convention as DrawTickets; RefreshUserInfoWithData copies it to bankCredit only
        /// when it is set.
        /// </summary>
        public long BankTickets = -1;
        public bool CompletedFirstTimeTutorial;
        public string QueuedTALNETROOffers = "null";
        public string RewardedTALNETROOffers = "null";
        /// <summary>
        /// LastLevel, MinLevelXP and MaxLevelXP only rise through UpdateData.
        /// RefreshUserInfoWithData resets all three to -1 when LifeTimeCredit falls outside the
        /// open range between MinLevelXP and MaxLevelXP.
        /// </summary>
        public long LastLevel = -1;
        public long MinLevelXP = -1;
        public long MaxLevelXP = -1;
        /// <summary>
        /// Gates the merge in updateDataWithNewData: the incoming DrawTickets and LifeTimeCredit
        /// are taken only when the incoming lifetime value is at least this one.
        /// </summary>
        public long LifeTimeCredit = -1;
        /// <summary>
        /// UTC day in yyyy-MM-dd form on which UseServerDataAsMaster last replaced local data with
        /// server data, so that replacement happens at most once per day.
        /// </summary>
        public string LastDayDrawServerRuledForDraw = "null";

        /// <summary>
        /// Stored as comma-separated entries. SetImportantClientData splits them and hands each one
        /// to PlatformOfferRewardsManager.updateReceivedTickets.
        /// </summary>
        public string ReceivedTicketsForGames = "null";//This will store all the received tickets for mobile games.
        /// <summary>
        /// Holds first and last name joined by '|', as built in UpdateData and split in
        /// RefreshUserInfoWithData.
        /// </summary>
        public string Name = "null";
        /// <summary>
        /// The countdown fields hold a DateTime tick count as decimal text, or "null". They are
        /// compared with the value CheatCatchManager keeps for the same offer type.
        /// </summary>
        public string FacebookCountdown = "null";
        public string TwitterCountdown = "null";
        public string BoosterAcceptedTime = "null";
        /// <summary>
        /// Maps a challenge name to the highest value seen for it. Code in this class only adds
        /// entries or raises values, never lowers or removes them.
        /// </summary>
        private Dictionary<string, int> _userChallenges = new Dictionary<string, int>();

        /// <summary>
        /// The user info the rest of the game reads. SetUserInfoWithServer and
        /// UseServerDataAsMaster assign it, and RefreshUserInfoWithData writes local values into
        /// it.
        /// </summary>
        public LanlaTix.UserInfo userInfoData;

        public LanlaTix.UserRefInfo userRefInfoData;

        public LanlaTix.UserDailyInfo userDailyInfoData;

        /// <summary>
        /// Only read by IsAFacebookUser; no method in this class assigns it.
        /// </summary>
        public bool FacebookUser;

        /// <summary>
        /// The last values given to SetUserInfoWithServer. They are kept apart from the public
        /// fields so that UseServerDataAsMaster can reassign them later.
        /// </summary>
        private LanlaTix.UserInfo _serverUserInfoData;
        private LanlaTix.UserRefInfo _serverUserRefInfoData;
        private LanlaTix.UserDailyInfo _serverUserDailyInfoData;


        //return the userChallenge passed to if we want to save as encryptedkey string it will be in form of type,values|
        public Dictionary<string, int> UserChallengesData
        {
            // Returns the live dictionary itself, so a caller that changes it changes what the
            // next save writes.
            get
            {
                return _userChallenges;
            }
        }

        //it can be null if theres no server data i.e offline get from local data
        public LanlaTix.UserInfo LastServerUserInfoData
        {
            get
            {
                return _serverUserInfoData;
            }
        }

        /// <summary>
        /// Serialises the challenges as "name,value|" pairs, each with a trailing bar. For example,
        /// {A-Challenge:3, B-Challenge:5} gives "A-Challenge,3|B-Challenge,5|". When no non-empty
        /// key exists it gives "null" instead of an empty string, matching the other text fields.
        /// </summary>
        public string UserCompletedChallenges {
            get{
                string returnString = string.Empty;
                foreach(var data in _userChallenges)
                {
                    // Entries with an empty key are left out, so they never reach the save string.
                    if(data.Key != string.Empty)
                    {
                        returnString += string.Empty + data.Key + "," + data.Value + "|";
                    }
                }

                if(returnString != string.Empty)
                {
                    return returnString;
                }

                return "null";
            }
            // The setter merges instead of replacing. Existing entries that are not in the input
            // stay, and a key already present is only raised. With A=5 held, input "A,3|B,2|"
            // leaves A at 5 and adds B=2.
            set{
                string data = value;
                if(data != null && data != "null"){
                    // The trailing '|' makes the last split element empty, and the length check
                    // below skips it.
                    string[] challenges = data.Split('|');
                    for(int i = 0 ; i < challenges.Length ; i++)
                    {
                        if(challenges[i] != null && challenges[i].Length > 0 && challenges[i] != string.Empty)
                        {

                            // Each entry must contain a comma and a whole number after it. Without
                            // the comma, index 1 is out of range; a non-numeric value makes
                            // int.Parse throw. Either exception leaves the setter part way through
                            // the entries.
                            string[] challengeKeyValue = challenges[i].Split(',');
                            if(challengeKeyValue[0] != null && challengeKeyValue[0] != string.Empty && challengeKeyValue[1] != null && challengeKeyValue[1] != string.Empty)
                            {
                                //add this isnt already in the data but higher value = overwrite
                                if(_userChallenges.ContainsKey(challengeKeyValue[0]))
                                {
                                    // Compares the held value with the incoming one and stores the
                                    // incoming value only when it is strictly larger.
                                    if(_userChallenges[challengeKeyValue[0]] < int.Parse(challengeKeyValue[1]))
                                    {
                                        _userChallenges[challengeKeyValue[0]] = int.Parse(challengeKeyValue[1]);
                                    }
                                }else{
                                    _userChallenges.Add(challengeKeyValue[0],int.Parse(challengeKeyValue[1]));
                                }
                            }

                        }
                    }
                }
            }

        }

        /// <summary>
        /// Gets the combined data string.
        /// </summary>
        /// <returns>The combined data string To Save into a file</returns>
        public string GetCombinedDataString ()
        {
            // Field order here defines the positions LoadWithData reads, from index 0 (AppID) to
            // index 31 (BoosterAcceptedTime), 32 fields in all. Booleans are stored as 1 or 0. A
            // new field has to be added at the end and read at the next index in LoadWithData, so
            // that strings saved with fewer fields still load.
            return string.Empty +
                Encryption.Encrypt(KEY_1,KEY_2,this.AppID) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.AppToken) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.UserID) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.AccessToken) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.DrawTickets) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.LastSaveTime) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.FollowedTwitter?1:0) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.DailyViewed?1:0) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.LikedFacebook?1:0) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.BoosterType) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.BoosterExpireTime) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.UsedReferralCode?1:0) + "," + //10
                Encryption.Encrypt(KEY_1,KEY_2,this.UserType) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.UserEmail) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.UserPass) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.LastDayBoostReceived) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.BoosterInfluence) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.BankTickets) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.CompletedFirstTimeTutorial?1:0) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.QueuedTALNETROOffers) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.RewardedTALNETROOffers) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.LastLevel) + "," + //20
                Encryption.Encrypt(KEY_1,KEY_2,this.MinLevelXP) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.MaxLevelXP) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.LifeTimeCredit) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.LastDayDrawServerRuledForDraw) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.ReceivedTicketsForGames) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.Name) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.UserCompletedChallenges) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.FacebookCountdown) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.TwitterCountdown) + "," +
                Encryption.Encrypt(KEY_1,KEY_2,this.BoosterAcceptedTime) + string.Empty//30
                    ; 
        }


        /// <summary>
        /// Loads the data with csv string.
        /// </summary>
        /// <param name="version">Version.</param>
        /// <param name="data">Comma sepearated data of all variables.</param>
        public void LoadWithData (string version ,string data)
        {
            // Only version "1" is understood. Any other version, or null or empty data, leaves
            // every field unchanged and also skips RefreshUserInfoWithData.
            if(version == "1" && data != null && data != string.Empty)
            {
                // Split always returns at least one element, so index 0 is always read. The Length
                // test before each later index lets a shorter string load; fields past its end
                // keep their current values.
                var parts = data.Split(',');
                if (parts.Length > 0)
                {
                    // Text fields use Decrypt, longs use DecryptLong and ints and flags use
                    // DecryptInt, mirroring the overload each value took in GetCombinedDataString.
                    if(parts[0] != null){this.AppID = Encryption.Decrypt(KEY_1, KEY_2, parts[0]);}
                    if(parts.Length > 1 && parts[1] != null){this.AppToken = Encryption.Decrypt(KEY_1, KEY_2, parts[1]);}
                    if(parts.Length > 2 && parts[2] != null){ this.UserID = Encryption.Decrypt(KEY_1, KEY_2, parts[2]);}
                    if(parts.Length > 3 && parts[3] != null){ this.AccessToken = Encryption.Decrypt(KEY_1, KEY_2, parts[3]);}
                    // DrawTickets and the other long fields must go through DecryptLong to match
                    // the long overload used when saving.
                    if(parts.Length > 4 && parts[4] != null){ this.DrawTickets = Encryption.DecryptLong(KEY_1, KEY_2, parts[4]);}
                    if(parts.Length > 5 && parts[5] != null){ this.LastSaveTime = Encryption.Decrypt(KEY_1, KEY_2, parts[5]);}
                    // A flag is true only when it decrypts to exactly 1; any other number gives
                    // false.
                    if(parts.Length > 6 && parts[6] != null){this.FollowedTwitter = Encryption.DecryptInt(KEY_1, KEY_2, parts[6]) == 1 ?true:false;}
                    if(parts.Length > 7 && parts[7] != null){this.DailyViewed = Encryption.DecryptInt(KEY_1, KEY_2, parts[7]) == 1 ?true:false;}
                    if(parts.Length > 8 && parts[8] != null){this.LikedFacebook = Encryption.DecryptInt(KEY_1, KEY_2, parts[8]) == 1 ?true:false;}
                    if(parts.Length > 9 && parts[9] != null){this.BoosterType = Encryption.DecryptInt(KEY_1, KEY_2, parts[9]);}
                    if(parts.Length > 10 && parts[10] != null){this.BoosterExpireTime = Encryption.Decrypt(KEY_1, KEY_2, parts[10]);}
                    if(parts.Length > 11 && parts[11] != null){this.UsedReferralCode = Encryption.DecryptInt(KEY_1, KEY_2, parts[11]) == 1 ?true:false;}
                    if(parts.Length > 12 && parts[12] != null){this.UserType = Encryption.Decrypt(KEY_1, KEY_2, parts[12]);}
                    if(parts.Length > 13 && parts[13] != null){this.UserEmail = Encryption.Decrypt(KEY_1, KEY_2, parts[13]);}
                    if(parts.Length > 14 && parts[14] != null){this.UserPass = Encryption.Decrypt(KEY_1, KEY_2, parts[14]);}
                    if(parts.Length > 15 && parts[15] != null){this.LastDayBoostReceived = Encryption.Decrypt(KEY_1, KEY_2, parts[15]);}
                    if(parts.Length > 16 && parts[16] != null){this.BoosterInfluence = Encryption.DecryptInt(KEY_1, KEY_2, parts[16]);}
                    if(parts.Length > 17 && parts[17] != null){this.BankTickets = Encryption.DecryptLong(KEY_1, KEY_2, parts[17]);}
                    if(parts.Length > 18 && parts[18] != null){this.CompletedFirstTimeTutorial = Encryption.DecryptInt(KEY_1, KEY_2, parts[18]) == 1 ?true:false;}
                    if(parts.Length > 19 && parts[19] != null){this.QueuedTALNETROOffers = Encryption.Decrypt(KEY_1, KEY_2, parts[19]);}
                    if(parts.Length > 20 && parts[20] != null){this.RewardedTALNETROOffers = Encryption.Decrypt(KEY_1, KEY_2, parts[20]);}
                    if(parts.Length > 21 && parts[21] != null){this.LastLevel = Encryption.DecryptLong(KEY_1, KEY_2, parts[21]);}
                    if(parts.Length > 22 && parts[22] != null){this.MinLevelXP = Encryption.DecryptLong(KEY_1, KEY_2, parts[22]);}
                    if(parts.Length > 23 && parts[23] != null){this.MaxLevelXP = Encryption.DecryptLong(KEY_1, KEY_2, parts[23]);}
                    if(parts.Length > 24 && parts[24] != null){this.LifeTimeCredit = Encryption.DecryptLong(KEY_1, KEY_2, parts[24]);}
                    if(parts.Length > 25 && parts[25] != null){this.LastDayDrawServerRuledForDraw = Encryption.Decrypt(KEY_1, KEY_2, parts[25]);}
                    if(parts.Length > 26 && parts[26] != null){this.ReceivedTicketsForGames = Encryption.Decrypt(KEY_1, KEY_2, parts[26]);}
                    if(parts.Length > 27 && parts[27] != null){this.Name = Encryption.Decrypt(KEY_1, KEY_2, parts[27]);}
                    // Assigning through the property merges the saved challenges into the
                    // dictionary already held; it does not replace it.
                    if(parts.Length > 28 && parts[28] != null){this.UserCompletedChallenges = Encryption.Decrypt(KEY_1, KEY_2, parts[28]);}
                    if(parts.Length > 29 && parts[29] != null){this.FacebookCountdown = Encryption.Decrypt(KEY_1, KEY_2, parts[29]);}
                    if(parts.Length > 30 && parts[30] != null){this.TwitterCountdown = Encryption.Decrypt(KEY_1, KEY_2, parts[30]);}                    
                    if(parts.Length > 31 && parts[31] != null){this.BoosterAcceptedTime = Encryption.Decrypt(KEY_1, KEY_2, parts[31]);}                    
                    
                    // Once the fields are loaded, their set values are copied onto userInfoData,
                    // which therefore has to be assigned before loading.
                    RefreshUserInfoWithData();
                }
            }
        }

        /// <summary>
        /// Gets the CSV shared information.
        /// </summary>
        /// <returns>data in CSV format.</returns>
        public string GetSharedInformation ()
        {
            // Builds a readable, labelled dump of every field for logging. It is not encrypted,
            // LoadWithData cannot parse it, and its order differs from the save string
            // (BankTickets comes right after DrawTickets here).
            PlatformDebugConsole.Print("FacebookCountdown " + FacebookCountdown, false);
            PlatformDebugConsole.Print("TwitterCountdown " + TwitterCountdown, false);
            return "AppID = " + AppID+ ", " + 
                "AppToken " +AppToken + ", " +
                "UserID " + UserID+ ", " +
                "AccessToken " + AccessToken+ ", " +
                "DrawTickets " +DrawTickets+ ", " + 
                "BankTickets " +BankTickets+ ", " +
                "LastSaveTime " +LastSaveTime+ ", " +
                "FollowedTwitter "+FollowedTwitter+ ", " +
                "DailyViewed " +DailyViewed+ ", " +
                "LikedFacebook " +LikedFacebook+ ", " +
                "BoosterType " + this.BoosterType + ", " + 
                "BoosterExpireTime " + BoosterExpireTime + ", " + 
                "UsedReferralCode " +UsedReferralCode+ ", " + //10
                "UserType " + UserType + ", " +
                "UserEmail "+UserEmail+ ", " +
                "UserPass " +UserPass+ ", " +
                "LastDayBoostReceived " +LastDayBoostReceived + ", " +
                "BoosterInfluence "+BoosterInfluence + ", " +
                "CompletedFirstTimeTutorial "+CompletedFirstTimeTutorial+ ", " +
                "QueuedTALNETROOffers "+QueuedTALNETROOffers + ", " +
                "RewardedTALNETROOffers "+RewardedTALNETROOffers + ", " +
                "LastLevel "+LastLevel + ", " +//20
                "MinLevelXP "+MinLevelXP + ", " +
                "MaxLevelXP "+MaxLevelXP + ", " +
                "LifeTimeCredit "+LifeTimeCredit + ", " +
                "LastDayDrawServerRuledForDraw "+ LastDayDrawServerRuledForDraw + ", " +
                "ReceivedTicketsForGames " + ReceivedTicketsForGames + ", " +
                "Name " + Name +", "+//28
                "UserCompletedChallenges " + UserCompletedChallenges +", " +
                "FacebookCountdown " + FacebookCountdown +", " +
                "TwitterCountdown " + TwitterCountdown +", " +
                "BoosterAcceptedTime " + BoosterAcceptedTime + string.Empty
                        ;
        }

        /// <summary>
        /// Sets the user info with server readable information.
        /// </summary>
        /// <param name="userInfo">User info.</param>
        /// <param name="userRefInfo">User reference info.</param>
        /// <param name="userDailyInfo">User daily info.</param>
        public void SetUserInfoWithServer (LanlaTix.UserInfo userInfo, LanlaTix.UserRefInfo userRefInfo, LanlaTix.UserDailyInfo userDailyInfo)
        {
            // Each server object is stored both privately and in the public field, so
            // UseServerDataAsMaster can reassign the private copy later.
            _serverUserInfoData = userInfo;
            userInfoData = _serverUserInfoData;

            _serverUserRefInfoData = userRefInfo;
            userRefInfoData = _serverUserRefInfoData;

            _serverUserDailyInfoData = userDailyInfo;
            userDailyInfoData = _serverUserDailyInfoData;
        }

        /// <summary>
        /// Merges the server info with shared data.
        /// </summary>
        /// <param name="userInfo">User info.</param>
        /// <param name="userRefInfo">User reference info.</param>
        /// <param name="userDailyInfo">User daily info.</param>
        public void MergeServerInfoWithSharedData (LanlaTix.UserInfo userInfo, LanlaTix.UserRefInfo userRefInfo, LanlaTix.UserDailyInfo userDailyInfo)
        {
            // Order matters: server data is set first, and then local values are written over it.
            // Reversing the calls would lose local progress to the server values.
            SetUserInfoWithServer(userInfo, userRefInfo, userDailyInfo);
            RefreshUserInfoWithData();
        }

        /// <summary>
        /// Refreshs the user information with shared app data.
        /// </summary>
        private void RefreshUserInfoWithData ()
        {
            // Only set values are copied, so wherever the local value is unknown the server value
            // on userInfoData stays. DailyViewed has no unset state and is always copied.
            if (DrawTickets != -1)
            {
                userInfoData.currentCredit = DrawTickets;
            }
            if(LastSaveTime != "null")
            {
                userInfoData.lastUpdate = LastSaveTime;
            }
            userInfoData.dailyDealViewed = DailyViewed;
            // A BoosterType of 0 means no local booster, so the server's currentBooster is kept.
            if (BoosterType != 0)
            {
                userInfoData.currentBooster = this.BoosterType;
            }
            if (BankTickets != -1)
            {
                userInfoData.bankCredit = BankTickets;
            }
            
             // The level fields follow LifeTimeCredit, so they are only considered when a lifetime
             // value is known.
             if (LifeTimeCredit != -1)
            {
                    userInfoData.lifetimeCredit = LifeTimeCredit;

                    //set the current level if its greater than the act level
                    if(LifeTimeCredit < MaxLevelXP && LifeTimeCredit > MinLevelXP)
                    {
                        if(MinLevelXP != -1)
                        {
                            userInfoData.minLevel = MinLevelXP;
                        }
                        if(MaxLevelXP != -1)
                        {
                            userInfoData.maxLevel = MaxLevelXP;
                        }
                        if(LastLevel != -1)
                        {
                            userInfoData.level = LastLevel.ToString();
                        }
                    }else{
                        // Resetting to -1 lets UpdateData's rise-only checks accept the next level
                        // values from PlayerProfile.
                        MinLevelXP = -1;
                        MaxLevelXP = -1;
                        LastLevel = -1;
                    }
            }

            if(Name != "null")
            {
                // Split always returns at least one element, so the first name is always set. The
                // last name is set only when a '|' is present: "Ann|Lee" gives Ann and Lee, while
                // "Ann" gives only Ann.
                var names = Name.Split('|');
                if(names.Length >= 1)
                {
                    userInfoData.name = names[0];
                }
                if(names.Length >= 2)
                {
                    userInfoData.lastName = names[1];
                }
            }
        }


        /// <summary>
        /// Every time a device does an update(daily,draw etc.) it calls this method to update this object with new data then call
        /// DeviceUpdate to save the boomerang device w data.
        /// The values should be grater than existing value only then it would be updated
        /// This is used DURING GAME PLAY to update the local data on the file.
        /// </summary>
        /// <param name="newLoadedData">New loaded data.</param>
		public void updateDataWithNewData (SharedAppData newLoadedData)
		{
            // A null argument does nothing. Most fields are overwritten from the incoming data.
            // UserID is not copied, DrawTickets and LifeTimeCredit follow the lifetime rule, Name
            // and challenges are skipped when "null", and challenges are merged rather than
            // replaced.
            if (newLoadedData != null)
            {
                AppID = newLoadedData.AppID;
                AppToken = newLoadedData.AppToken;
                AccessToken = newLoadedData.AccessToken;
                
                PlatformDebugConsole.Print("**** ROBIN updateDataWithNewData newLoadedData.LifeTimeCredit " + newLoadedData.LifeTimeCredit + "  LifeTimeCredit " + LifeTimeCredit, false);
                // Both lifetime checks compare against the value held before this call, because
                // LifeTimeCredit is only updated further down. With 500 held and 450 incoming,
                // both DrawTickets and LifeTimeCredit keep their own values.
                if(newLoadedData.LifeTimeCredit >= LifeTimeCredit) //this value wins only if the life time credit of incoming is higher than the current
                {
                    DrawTickets = newLoadedData.DrawTickets;
                }
                LastSaveTime = newLoadedData.LastSaveTime;
                FollowedTwitter = newLoadedData.FollowedTwitter;
                DailyViewed = newLoadedData.DailyViewed;
                LikedFacebook = newLoadedData.LikedFacebook;
                BoosterType = newLoadedData.BoosterType;
                BoosterExpireTime = newLoadedData.BoosterExpireTime;
                BoosterAcceptedTime = newLoadedData.BoosterAcceptedTime;
                UsedReferralCode = newLoadedData.UsedReferralCode;
                UserType = newLoadedData.UserType;
                UserEmail = newLoadedData.UserEmail;
                UserPass = newLoadedData.UserPass;
                LastDayBoostReceived = newLoadedData.LastDayBoostReceived;
                BoosterInfluence = newLoadedData.BoosterInfluence;
                BankTickets = newLoadedData.BankTickets;
                CompletedFirstTimeTutorial = newLoadedData.CompletedFirstTimeTutorial;
                QueuedTALNETROOffers = newLoadedData.QueuedTALNETROOffers;
                RewardedTALNETROOffers = newLoadedData.RewardedTALNETROOffers;
                LastLevel = newLoadedData.LastLevel;
                MinLevelXP = newLoadedData.MinLevelXP;
                MaxLevelXP = newLoadedData.MaxLevelXP;
                if(newLoadedData.LifeTimeCredit >= LifeTimeCredit)
                {
                    LifeTimeCredit = newLoadedData.LifeTimeCredit;
                }
                LastDayDrawServerRuledForDraw = newLoadedData.LastDayDrawServerRuledForDraw;
                ReceivedTicketsForGames = newLoadedData.ReceivedTicketsForGames;

                if(newLoadedData.Name != null && newLoadedData.Name !="null") //update only if the incoming name isnt null
                {
                    Name = newLoadedData.Name;
                }

                if(newLoadedData.UserCompletedChallenges != null && newLoadedData.UserCompletedChallenges != "null") //update the user's challenge data
                {
                    // Goes through the property setter, so each incoming challenge value only wins
                    // where it is higher than the one held.
                    UserCompletedChallenges = newLoadedData.UserCompletedChallenges;
                }

                // CheatCatchManager returns an empty string when it has no saved Facebook
                // countdown; in that case FacebookCountdown is not touched at all.
                string lastfbShareTime = CheatCatchManager.Instance.GetSavedCountdownEncrytedKey(OFFER_TYPE.SHARE_FB);
                PlatformDebugConsole.Print("**** ROBIN newLoadedData.FacebookCountdown " + newLoadedData.FacebookCountdown,false);
                PlatformDebugConsole.Print("**** ROBIN lastfbShareTime " + lastfbShareTime,false);

                if(lastfbShareTime != string.Empty)
                {
                    // When the incoming countdown is set and differs from the local one, it is
                    // taken only if it is later. Otherwise FacebookCountdown keeps its current
                    // value and is not set to the local one.
                    if(newLoadedData.FacebookCountdown != null && newLoadedData.FacebookCountdown != "null" && newLoadedData.FacebookCountdown != lastfbShareTime)
                    {
                        // Both strings are parsed as tick counts, so comparing the resulting Ticks
                        // is the same as comparing the two numbers. Text that is not numeric makes
                        // Convert.ToInt64 throw.
                        DateTime dtLocal = new DateTime(System.Convert.ToInt64(lastfbShareTime));
                        DateTime dtServer = new DateTime(System.Convert.ToInt64(newLoadedData.FacebookCountdown));

                        //merge the data but server wins
                        if(dtServer.Ticks > dtLocal.Ticks)
                        {
                            FacebookCountdown = newLoadedData.FacebookCountdown;
                        }
                    }else
                    {
                        // Reached when the incoming countdown is unset or equal to the local one;
                        // the locally saved value is then used.
                        FacebookCountdown = lastfbShareTime;
                    }
                }

                // Same merge as for Facebook, using the TWEET offer type and TwitterCountdown.
                string lastTwitterShareTime = CheatCatchManager.Instance.GetSavedCountdownEncrytedKey(OFFER_TYPE.TWEET);
                if(lastTwitterShareTime != string.Empty)
                {
                    if(newLoadedData.TwitterCountdown != null && newLoadedData.TwitterCountdown != "null" && newLoadedData.TwitterCountdown != lastTwitterShareTime)
                    {
                        DateTime dtLocal = new DateTime(System.Convert.ToInt64(lastTwitterShareTime));
                        DateTime dtServer = new DateTime(System.Convert.ToInt64(newLoadedData.TwitterCountdown));
                        
                        //merge the data but server wins
                        if(dtServer.Ticks > dtLocal.Ticks)
                        {
                            TwitterCountdown = newLoadedData.TwitterCountdown;
                        }
                    }else
                    {
                        TwitterCountdown = lastTwitterShareTime;
                    }
                }
                	
                // After merging, the set values are pushed onto userInfoData, so that field has to
                // be assigned before this call.
                RefreshUserInfoWithData();
            }
		}


        //SERVER RULES for the number of tickets user has
        private void UseServerDataAsMaster ()
        {
            // Runs at most once per UTC day. Both dates are yyyy-MM-dd strings, so a plain string
            // comparison is enough to detect a new day.
            PlatformDebugConsole.Print("**** ROBIN last day server ruled data for drawing purpose was at " + LastDayDrawServerRuledForDraw, false);
            string currentDate = DateTime.UtcNow.ToString("yyyy-MM-dd");
            if (LastDayDrawServerRuledForDraw == "null" || currentDate != LastDayDrawServerRuledForDraw)//USE SERVER DATA
            {
                // Replaces the public info with the copies from the last SetUserInfoWithServer
                // call. currentCredit is then read from them, so that call must have happened
                // first.
                userInfoData = _serverUserInfoData;
                userRefInfoData = _serverUserRefInfoData;
                userDailyInfoData = _serverUserDailyInfoData;
                DrawTickets = userInfoData.currentCredit;
                // The server credit is also written, re-encrypted, into PlayerProfile.DrawPoints.
                // The next UpdateData then reads back the same number instead of undoing the
                // change.
                PlayerProfile.DrawPoints = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, userInfoData.currentCredit);
                LastDayDrawServerRuledForDraw = DateTime.UtcNow.ToString("yyyy-MM-dd");
            }
        }

        /// <summary>
        /// Updates the local data.
        /// THIS WILL ONLY BE UPDATED IF THERE HAS BEEN CHANGE IN DATA
        /// </summary>
        /// <returns><c>true</c>, if data was updated, <c>false</c> otherwise.</returns>
        public bool UpdateData ()
        {
            // Any change found below sets this flag. Only then is LastSaveTime stamped, and the
            // flag is returned so the caller knows whether to save.
            bool madeNeedToSave = false;
            //if latest boomerang level data is available use that instead of the cchached one
            long draws = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, PlayerProfile.DrawPoints);
            if(DrawTickets != draws)
            {
                DrawTickets = draws;
                madeNeedToSave = true;
            }

            long lifetime = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, PlayerProfile.LifeTimePoints);
            if(LifeTimeCredit != lifetime)
            {
                LifeTimeCredit = lifetime;
                madeNeedToSave = true;
            }

            long bank = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, PlayerProfile.BankTickets);
            if(BankTickets != bank)
            {
                BankTickets = bank;
                madeNeedToSave = true;
            }

            // The Twitter flag is sticky: once true it is not read again. The default passed to
            // GetString is an encrypted 0, so a missing "btfut" key decrypts to 0.
            if(!FollowedTwitter)
            {
                string defaultFlag = Encryption.Encrypt(Constants.MASTER_STRING_KEY, "foll1Twit", 0);
                string storedFlag = PlayerPrefs.GetString("btfut", defaultFlag);
                int followedTwitter = Encryption.DecryptInt(Constants.MASTER_STRING_KEY, "foll1Twit", storedFlag);
                if(followedTwitter == 1)
                {
                    FollowedTwitter = true;
                    madeNeedToSave = true;
                }
            }

            if(DailyViewed != PlayerProfile.IsDailyViewed)
            {
                DailyViewed = PlayerProfile.IsDailyViewed;
                madeNeedToSave = true;
            }

            // Also sticky. Reaching the inner branch means LikedFacebook is false and the stored
            // value is 1, so it becomes true.
            if(!LikedFacebook)
            {
                bool facebook = PlayerPrefs.GetInt("BigTimePlayerLikedUsOnFacebook", 0) == 1 ? true : false;
                if(LikedFacebook != facebook)
                {
                    LikedFacebook = true;
                    madeNeedToSave = true;
                }
            }            

            //if there is a booster active save it
            if(BoosterManager.Instance.ActiveBooster != null)
            {
                // Type, influence and today's date are refreshed on every call. Only a change in
                // expiry or accepted time sets the save flag, so the other values are written
                // along with the next save.
                Booster booster = BoosterManager.Instance.ActiveBooster;
                BoosterType = (int)booster.Type;

                BoosterInfluence = booster.Influence;
                LastDayBoostReceived = DateTime.UtcNow.ToString("yyyy-MM-dd");
                if(BoosterExpireTime != booster.ExpirationTime.ToString())
                {
                    BoosterExpireTime = booster.ExpirationTime.ToString();
                    madeNeedToSave = true;
                }

                if(BoosterAcceptedTime != booster.AcceptedTime.ToString())
                {
                    BoosterAcceptedTime = booster.AcceptedTime.ToString();
                    madeNeedToSave = true;
                }

            }else
            {
                // With no active booster, the stored booster is cleared once. After that all four
                // values are at their empty state and no further save is flagged.
                if(BoosterType != 0 || BoosterExpireTime != "null" || BoosterInfluence != 0)
                {
                    BoosterType = 0;
                    BoosterInfluence = 0;
                    BoosterExpireTime = "null";
                    BoosterAcceptedTime = "null";
                    madeNeedToSave = true;
                }
            }

            // The referral flag is sticky. It is found in either the plain "urcc" int or the
            // encrypted "urccstr" string, whose default is an encrypted 0.
            if(!UsedReferralCode)
            {
                //shared preferences since user might not be logged in
                bool referral = PlayerPrefs.GetInt("urcc", 0) == 1 ?true:false;
                if(!referral)
                {
                    string storedFlag = PlayerPrefs.GetString("urccstr", Encryption.Encrypt(KEY_1, "<profile-salt>", 0));
                    referral = Encryption.DecryptInt(KEY_1, "<profile-salt>", storedFlag) == 1;
                }

                if(UsedReferralCode != referral)
                {
                    UsedReferralCode = true;
                    madeNeedToSave = true;
                }
            }
            
            // The tutorial flag is read from PlayerPrefs "BigTimeFirstTimeTutorial" and only ever
            // turns from false to true here.
            if(!CompletedFirstTimeTutorial)
            {
                int tutorial =  PlayerPrefs.GetInt("BigTimeFirstTimeTutorial", 0);
                if(tutorial == 1)
                {
                    CompletedFirstTimeTutorial = true;
                    madeNeedToSave = true;
                }
            }

            //received tickets for mobile games HOW did the user receive any tickets from mobile games record that
            if(PlatformOfferRewardsManager.Instance.getReceivedTicketList() != null && PlatformOfferRewardsManager.Instance.getReceivedTicketList().Count > 0 &&  PlatformOfferRewardsManager.Instance.getReceivedTicketListsString() != ReceivedTicketsForGames)
            {
                PlatformDebugConsole.Print("**** ROBIN saving ReceivedTicketsForGames =  " + PlatformOfferRewardsManager.Instance.getReceivedTicketListsString(),false);
                ReceivedTicketsForGames = PlatformOfferRewardsManager.Instance.getReceivedTicketListsString();
                madeNeedToSave = true;
            }

            //save the name info everytime
            string name = PlayerProfile.FirstName + "|" + PlayerProfile.LastName;
            if(name != Name)
            {
                Name = name;
                madeNeedToSave = true;
            }

            // The level number and its XP bounds are decrypted from PlayerProfile.Level and stored
            // only when they exceed the held values, so an older level cannot overwrite a newer
            // one.
            long lastLevel = Encryption.DecryptLong (Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, PlayerProfile.Level.Number);
            if(LastLevel < lastLevel)
            {
                LastLevel = lastLevel;
                madeNeedToSave = true;
            }

            long minLevelXp = Encryption.DecryptLong (Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, PlayerProfile.Level.StartXp);
            if(MinLevelXP < minLevelXp)
            {
                MinLevelXP = minLevelXp;
                madeNeedToSave = true;
            }

            long maxLevelXp = Encryption.DecryptLong (Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, PlayerProfile.Level.EndXp);
            if(MaxLevelXP < maxLevelXp)
            {
                MaxLevelXP = maxLevelXp;
                madeNeedToSave = true;
            }

            // The challenge source depends on ExclusiveConstants.SINGLE_GAME_PLATFORM; the freshly
            // created dictionary is replaced in either branch.
            Dictionary<string,int> challenges = new Dictionary<string, int>();
            if(ExclusiveConstants.SINGLE_GAME_PLATFORM)
            {
                challenges = PlatformPanelManager.Instance.Challenges;
            }else
            {
                challenges = SceneManager.Instance.Challenges;
            }

            if(challenges != null && challenges.Count > 0)
            {
                foreach(var data in challenges)
                {
                    //only add the challenges that are boomerang based
                    if(data.Key.IndexOf("-Challenge") != -1) //only get the _Challenge names not the other ones
                    {
                        //add this isnt already in the data but higher value = overwrite
                        if(_userChallenges.ContainsKey(data.Key))
                        {
                            if(_userChallenges[data.Key] < challenges[data.Key])
                            {
                                _userChallenges[data.Key] = challenges[data.Key];
                                madeNeedToSave = true;
                            }
                        }else{
                            _userChallenges.Add(data.Key,data.Value);
                            madeNeedToSave = true;
                        }
                    }
                }
            }

            // Here the local countdown wins when it is later, or when the stored one is "null".
            // With local 200 ticks and stored 100, the stored value becomes 200; with local 100
            // and stored 200, nothing changes and no save is flagged.
            string lastFacebookEncryptedKey = CheatCatchManager.Instance.GetSavedCountdownEncrytedKey(OFFER_TYPE.SHARE_FB);
            if (lastFacebookEncryptedKey != string.Empty)
            {

                if (FacebookCountdown != lastFacebookEncryptedKey)
                {
                    DateTime dtLocal = new DateTime(System.Convert.ToInt64(lastFacebookEncryptedKey));

                    if (FacebookCountdown != "null")
                    {
                        DateTime dtServer = new DateTime(System.Convert.ToInt64(FacebookCountdown));

                        //merge the data but local wins
                        if (dtLocal.Ticks > dtServer.Ticks)
                        {
                            FacebookCountdown = lastFacebookEncryptedKey;
                            madeNeedToSave = true;
                        }

                    }else
                    {
                        FacebookCountdown = lastFacebookEncryptedKey;
                        madeNeedToSave = true;
                    }                        
                }
            }

            // Same rule for Twitter, using the TWEET offer type.
            string lastTwitterEncryptedKey = CheatCatchManager.Instance.GetSavedCountdownEncrytedKey(OFFER_TYPE.TWEET);
            if (lastTwitterEncryptedKey != string.Empty)
            {
                if (TwitterCountdown != lastTwitterEncryptedKey)
                {
                    DateTime dtLocal = new DateTime(System.Convert.ToInt64(lastTwitterEncryptedKey));

                    if (TwitterCountdown != "null")
                    {
                        DateTime dtServer = new DateTime(System.Convert.ToInt64(TwitterCountdown));

                        //merge the data but local wins
                        if (dtLocal.Ticks > dtServer.Ticks)
                        {
                            TwitterCountdown = lastTwitterEncryptedKey;
                            madeNeedToSave = true;
                        }

                    }else
                    {
                        TwitterCountdown = lastTwitterEncryptedKey;
                        madeNeedToSave = true;
                    }
                }
            }

            //update the login type
            if(LoginManager.Instance.loginType == LOGIN_TYPE.FACEBOOK)
            {
                if(UserType != LOGIN_TYPE.FACEBOOK.ToString())
                {
                    UserType = LOGIN_TYPE.FACEBOOK.ToString();
                    madeNeedToSave = true;
                }
            }

            if(LoginManager.Instance.loginType == LOGIN_TYPE.EMAIL)
            {
                if(UserType != LOGIN_TYPE.EMAIL.ToString())
                {
                    UserType = LOGIN_TYPE.EMAIL.ToString();
                    madeNeedToSave = true;
                }
            }
          
            if(madeNeedToSave)
            {
                PlatformDebugConsole.Print("**** ROBIN SHAREDAPPDATA NEEDS SAVING",false);
                // Gives "yyyy-MM-dd HH:mm:ss" in UTC, the layout IsServerTimeAhead splits on ' ',
                // '-' and ':'.
                string currentDate = DateTime.UtcNow.ToString("yyyy-MM-dd");
                string formattedTime = DateTime.UtcNow.ToString("HH:mm:ss");
                LastSaveTime = string.Empty + currentDate + " " + formattedTime + string.Empty;
            }

            return madeNeedToSave;
        }

        /// <summary>
        /// Determines whether this sharedappdata 's booster has expired for current time.
        /// </summary>
        /// <returns><c>true</c> if this sharedappdata 's booster has expired; otherwise, <c>false</c>.</returns>
        public bool HasCurrentSharedBoosterExpired ()
        {
            // An unset or empty expiry counts as expired, so callers never try to restore a
            // booster without an end time.
            if (string.IsNullOrEmpty(BoosterExpireTime) || BoosterExpireTime == "null")
            {
                return true;
            }


            PlatformDebugConsole.Print("BoosterExpireTime is " + BoosterExpireTime, false);
            PlatformDebugConsole.Print("Expected Format = MM/dd/yyyy HH:mm:ss", false);
            PlatformDebugConsole.Print("BoosterAcceptedTime is " + BoosterAcceptedTime, false);
            PlatformDebugConsole.Print("Expected Format = MM/dd/yyyy HH:mm:ss", false);

            // Throws a FormatException if the stored text does not match the pattern exactly.
            DateTime expTime = DateTime.ParseExact(BoosterExpireTime, "MM/dd/yyyy HH:mm:ss", null);

            if(!string.IsNullOrEmpty(BoosterAcceptedTime) && BoosterAcceptedTime != "null")
            {
                DateTime acceptedTime = DateTime.ParseExact(BoosterAcceptedTime,"MM/dd/yyyy HH:mm:ss", null);
                // When an accepted time is stored, CheatCatchManager may declare the booster
                // expired from its type and its accepted and expiry times, before the clock check
                // below.
                if(CheatCatchManager.Instance.IsBoosterExpiredCheatCatcher((BoosterType)BoosterType,acceptedTime,expTime) == true)
                {
                    return true;
                }
            }
            
            // The parsed time is compared with DateTime.UtcNow, so the stored value is treated as
            // UTC. An expiry equal to now already counts as expired.
            if(expTime <= DateTime.UtcNow)
            {
                return true;
            }
            
            return false;
        }


		/// <summary>
		/// Manually the assign the local sharedapp booster type to the main boomerang device booster.
		/// </summary>
		public void AutomaticallyAssignBoosterFromCurrentUser ()
		{
            // Builds a new active Booster from the stored fields. A time that is "null" or empty
            // is left at whatever Booster sets by default.
            Booster booster = new Booster();
            booster.Active = true;
            booster.Type = (BoosterType)BoosterType;

            if(!string.IsNullOrEmpty(BoosterExpireTime) && BoosterExpireTime != "null")
            {
                // Uses the same exact pattern as HasCurrentSharedBoosterExpired, so text that
                // passed that check also parses here.
                booster.ExpirationTime = DateTime.ParseExact(BoosterExpireTime, "MM/dd/yyyy HH:mm:ss", null);
            }

            if(!string.IsNullOrEmpty(BoosterAcceptedTime) && BoosterAcceptedTime != "null")
            {
                booster.AcceptedTime = DateTime.ParseExact(BoosterAcceptedTime, "MM/dd/yyyy HH:mm:ss", null);
            }

            booster.Influence = BoosterInfluence;

            //stops the saving of old booster data in local offline cache
            PlayerPrefs.DeleteKey("BigTimeOfflineBoosterCache");

            BoosterManager.Instance.ActiveBooster = booster;

            //store the active boosters offline if active booster is not false
            if(BoosterManager.Instance.ActiveBooster != null)
            {
                // The booster type is stored as an int under the same key deleted above, and
                // OfflineCache then saves the booster for "bigtime-offline".
                PlayerPrefs.SetInt("BigTimeOfflineBoosterCache", (int)BoosterManager.Instance.ActiveBooster.Type);
                OfflineCache.Instance.SaveBoosterOnly("bigtime-offline");
            }

		}

        /// <summary>
        /// Determines whether this instance has achieved the level number.
        /// </summary>
        /// <returns><c>true</c> if this instance has achieved the level number; otherwise, <c>false</c>.</returns>
        /// <param name="level">Level.</param>
        public bool HasAchievedLevel (long level)
        {
            // With LastLevel still -1, any level of 0 or more returns false.
            if (level <= LastLevel)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the last level.
        /// </summary>
        /// <param name="level">Level.</param>
        public void SetLastLevel (long level)
        {
            // Sets the value directly, so unlike UpdateData it can also lower LastLevel.
            LastLevel = level;
        }

        //return if the user is a facebook user :P independent of how he logged in
        //only available after a successful login
        public bool IsAFacebookUser ()
        {
            return FacebookUser;
        }

        /// <summary>
        /// Refreshs the current user with server info for draw.
        /// Updates SharedAppData
        /// </summary>
        public void RefreshCurrentUserWithServerDataForDraw ()
        {
            // Server data is applied first so that the ticket and level bar updates below read the
            // new values.
            UseServerDataAsMaster ();

            ForegroundManager.Instance.stripPanel.UpdateTicketOnly(true);
            ForegroundManager.Instance.stripPanel.UpdateLevelBar();
        }

        /// <summary>
        /// Gets the user challenges data.
        /// </summary>
        /// <returns>The user challenges data.</returns>
        public Dictionary<string, int> GetUserChallengesData ()
        {
            // Returns the same live dictionary as UserChallengesData.
            return UserChallengesData;
        }

        /// <summary>
        /// Determine if the user has received a daily powerup today.
        /// </summary>
        /// <returns><c>true</c>, if daily today was received, <c>false</c> otherwise.</returns>
        public bool ReceivedDailyToday ()
        {
            PlatformDebugConsole.Print("**** ROBIN last daily received at " + LastDayBoostReceived, false);
            string currentDate = DateTime.UtcNow.ToString("yyyy-MM-dd");
            // Compares yyyy-MM-dd strings in UTC. An unset value ("null") never matches, so it
            // returns false.
            if(currentDate != LastDayBoostReceived)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Automatically assign local data to the device ** ONLY USE THIS AFTER LOGIN
        /// Autos the assign important client data that should not update later (because of bugs) 
        /// on the device eg. Facebook like count,twitter count.
        /// </summary>
		public void SetImportantClientData ()
		{
            // Only flags that are true are written back, so a device that already has a flag set
            // is never cleared. Inside each branch the written value is therefore always 1.
            if(FollowedTwitter)
            {
                int value = FollowedTwitter ? 1 : 0;
                string encryptedFlag = Encryption.Encrypt(Constants.MASTER_STRING_KEY, "foll1Twit", value);
                PlayerPrefs.SetString("btfut", encryptedFlag);
            }

            if(LikedFacebook)
            {
                PlayerPrefs.SetInt("BigTimePlayerLikedUsOnFacebook", LikedFacebook ? 1 : 0);
            }

            // The booster is restored only when one was received at some point and it has not
            // expired by now.
            if(LastDayBoostReceived != "null")
            {
                if(!HasCurrentSharedBoosterExpired())
                {
                    AutomaticallyAssignBoosterFromCurrentUser();
                }
            }
            
            //if the user has referral code then dont let the user get the referral dialog again
            bool referral = PlayerPrefs.GetInt("urcc", 0) == 1 ?true:false;
            if(!referral)
            {
                string storedFlag = PlayerPrefs.GetString("urccstr", Encryption.Encrypt(KEY_1, "<profile-salt>", 0));
                referral = Encryption.DecryptInt(KEY_1, "<profile-salt>", storedFlag) == 1;
            }

            // Unlike the sticky flags above, this overwrites the saved value with what the device
            // holds, so it can turn true back to false.
            UsedReferralCode = referral;

            /**
    		 *  IS_FIRST_TIME_TUTORIAL made 1to1 appear every time since the game is not loading the app platform
    		 * properly; the shared app data makes sure the completed tutorial is kept
    		 */
            if(CompletedFirstTimeTutorial)
            {
                // Writes 1 to PlayerPrefs and clears Constants.IS_FIRST_TIME_TUTORIAL, so the
                // first-time tutorial is not shown again.
                PlayerPrefs.SetInt("BigTimeFirstTimeTutorial", CompletedFirstTimeTutorial ? 1 : 0);
                Constants.IS_FIRST_TIME_TUTORIAL = false;
            }

            //recreate the list with tratnsactionId
            if(ReceivedTicketsForGames != "null")
            {
                // Split always returns at least one element, so each piece, including an empty
                // one, is passed to updateReceivedTickets.
                string[] offers = ReceivedTicketsForGames.Split(',');
                if(offers.Length > 0)
                {
                    for(int i = 0 ;i < offers.Length;i++)
                    {
                        PlatformOfferRewardsManager.Instance.updateReceivedTickets(offers[i]);
                    }
                }
            }

            //check for FacebookCountdown
            if(FacebookCountdown != "null")
            {
                // Merges the saved Facebook countdown with the one held on the device; the later
                // tick count wins on both sides.
                string lastFacebookEncryptedKey = CheatCatchManager.Instance.GetSavedCountdownEncrytedKey(OFFER_TYPE.SHARE_FB);
                if (lastFacebookEncryptedKey != string.Empty)
                {
                    if (FacebookCountdown != lastFacebookEncryptedKey)
                    {
                        DateTime dtLocal = new DateTime(System.Convert.ToInt64(lastFacebookEncryptedKey));
                        DateTime dtServer = new DateTime(System.Convert.ToInt64(FacebookCountdown));

                        //merge the data, the later time wins
                        if(dtLocal.Ticks > dtServer.Ticks)
                        {
                            // The device value is later, so the saved field takes it. In the else
                            // branch the server value is later or equal, and the device store is
                            // updated to it.
                            FacebookCountdown = lastFacebookEncryptedKey;
                        }else
                        {
                            CheatCatchManager.Instance.SaveCountdownEncryptedKey(OFFER_TYPE.SHARE_FB, dtServer.Ticks.ToString());
                        }
                    }
                }else
                {
                    // With nothing saved on the device, the saved countdown is stored there, but
                    // only when it parses to a positive tick count.
                    DateTime dtServer = new DateTime(System.Convert.ToInt64(FacebookCountdown));
                    if(dtServer.Ticks > 0)
                    {
                        CheatCatchManager.Instance.SaveCountdownEncryptedKey(OFFER_TYPE.SHARE_FB, dtServer.Ticks.ToString());
                    }
                }
            }
            

            //check for TwitterCountdown
            if(TwitterCountdown != "null")
            {
                // Same two-way merge for Twitter, using the TWEET offer type.
                string lastTwitterEncryptedKey = CheatCatchManager.Instance.GetSavedCountdownEncrytedKey(OFFER_TYPE.TWEET);
                if (lastTwitterEncryptedKey != string.Empty)
                {
                    if (TwitterCountdown != lastTwitterEncryptedKey)
                    {
                        DateTime dtLocal = new DateTime(System.Convert.ToInt64(lastTwitterEncryptedKey));
                        DateTime dtServer = new DateTime(System.Convert.ToInt64(TwitterCountdown));

                        //merge the data, the later time wins
                        if(dtLocal.Ticks > dtServer.Ticks)
                        {
                            TwitterCountdown = lastTwitterEncryptedKey;
                        }else
                        {
                            CheatCatchManager.Instance.SaveCountdownEncryptedKey(OFFER_TYPE.TWEET, dtServer.Ticks.ToString());
                        }
                    }
                }else
                {
                    DateTime dtServer = new DateTime(System.Convert.ToInt64(TwitterCountdown));
                    if(dtServer.Ticks > 0)
                    {
                        CheatCatchManager.Instance.SaveCountdownEncryptedKey(OFFER_TYPE.TWEET, dtServer.Ticks.ToString());
                    }
                }
            }
		}

        //receieved server info data handlling when user first logins / user later logins to a new device
        public bool IsServerTimeAhead (LanlaTix.UserInfo serverUserInfo)
        {
            // An empty level string is skipped; otherwise it must be numeric or Convert.ToInt64
            // throws. A higher server level alone makes the server count as ahead.
            if(serverUserInfo.level != string.Empty)
            {
                long serverLevel = Convert.ToInt64(serverUserInfo.level);
                
                if(serverLevel > LastLevel)
                {
                    return true;
                }
            }

            // A higher server lifetime credit also counts as ahead, before any timestamps are
            // compared.
            if(serverUserInfo.lifetimeCredit > LifeTimeCredit)
            {
                return true;
            }

            string serverDate = string.Empty;
            // "bt-lst" holds an encrypted timestamp. A missing key means nothing has been saved
            // here yet, so the server is not treated as ahead.
            string boomerangdate = PlayerPrefs.GetString("bt-lst",string.Empty);
            if(boomerangdate == string.Empty)
            {
                //there is no p_lastSavedDate must be a new user no updates to server yet
                return false;                
            }

            serverDate = Encryption.Decrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, boomerangdate);

            PlatformDebugConsole.Print("**** ROBIN last server update was at " + serverDate, false);

            // Both timestamps must have the "yyyy-MM-dd HH:mm:ss" layout. A missing space, dash or
            // colon leaves too few split parts and indexing throws.
            if(LastSaveTime != "null")
            {
                PlatformDebugConsole.Print("**** ROBIN last sharedkey update was at " + LastSaveTime,false);
                
                var localSplits = LastSaveTime.Split(' ');
                
                string localDate = localSplits[0];
                
                string localTime = localSplits[1];
                
                
                var localDates = localDate.Split('-');
                
                int localYear = int.Parse(localDates[0]);
                
                int localMonth = int.Parse(localDates[1]);
                
                int localDay = int.Parse(localDates[2]);
                
                
                var serverSplits = serverDate.Split(' ');
                
                string serverDatePart = serverSplits[0];
                
                string serverTimePart = serverSplits[1];
                
                
                var serverDates = serverDatePart.Split('-');
                
                int serverYear = int.Parse(serverDates[0]);
                
                int serverMonth = int.Parse(serverDates[1]);
                
                int serverDay = int.Parse(serverDates[2]);
                
                // Compares year, then month, then day as numbers, so a later server date is ahead
                // even in an earlier month of a later year.
                if (serverYear > localYear)
                {
                    return true;
                }
                else if(serverYear == localYear && serverMonth > localMonth)
                {
                    return true;
                }else if(serverYear == localYear && serverMonth == localMonth && serverDay > localDay)
                {
                    return true;
                }else if(serverDatePart == localDate)
                {
                    //if the server date is the same as local date then check for hours minute and seconds
                    var localHours = localTime.Split(':');
                    
                    int localHour = int.Parse(localHours[0]);
                    
                    int localMinute = int.Parse(localHours[1]);
                    
                    int localSeconds = int.Parse(localHours[2]);
                    
                    var serverHours = serverTimePart.Split(':');
                    
                    int serverHour = int.Parse(serverHours[0]);
                    
                    int serverMinute = int.Parse(serverHours[1]);
                    
                    int serverSeconds = int.Parse(serverHours[2]);

                    // Compares hour, then minute, then second. The last test uses >=, so identical
                    // times such as 10:15:30 on both sides count as server ahead.
                    if (serverHour > localHour)
                    {
                        return true;
                    }
                    else if(serverHour == localHour && serverMinute > localMinute)
                    {
                        return true;
                    }else if(serverHour == localHour && serverMinute == localMinute && serverSeconds >= localSeconds)
                    {
                        return true;
                    }
                }
            }else{
                // With no local save time ("null"), the server is always treated as ahead.
                return true;
            }
            
            return false;
        }
	}
}
