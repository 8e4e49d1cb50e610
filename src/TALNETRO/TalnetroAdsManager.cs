/*
 * Plays at most one sponsored video per run, picked by weight, where each weight acts as a
 * remaining view count saved in PlayerPrefs. SetAdListData parses an "id,weight|id,weight" list
 * and defers the ad-info request. Update sends that request once player data is set, then drives
 * the loading and showing steps. OnAdDataReceived keeps the server entries that match the list.
 * LoadAd picks an index and either streams the video or downloads and caches it.
 * LoadTalnetroAdScene asks the native layer to play once CanShowAd passes. RemoveAd, called on
 * resume, lowers the weight, saves the remaining list and marks the ad as shown.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using Newtonsoft.Json;

namespace TALNETRO
{
    public class TalnetroAdsManager : MonoBehaviour
    {
        private static TalnetroAdsManager _instance;
        /// <summary>
        /// Set once a list with at least one ID is parsed. Any later list is then ignored for the
        /// rest of the run.
        /// </summary>
        private bool _haveAdIds;
        private bool _haveContent;
        private bool _shownAd;
        private bool _receivedAdData;
        private bool _loadingAd;
        /// <summary>
        /// Set by LoadTalnetroAdScene even when the ad cannot play yet, so Update keeps retrying
        /// the scene instead of loading the ad again.
        /// </summary>
        private bool _alreadyLoadedAd;
        private bool _showingAd;
        private bool _waitingForPlayerData;
        /// <summary>
        /// Once true, Update stops both the load step and the scene retries.
        /// </summary>
        private bool _askedNativeDeviceToPlay;
        /// <summary>
        /// Set when the URL check or the download fails. CanShowAd then always refuses.
        /// </summary>
        private bool _videoHasUrlError;

        /// <summary>
        /// _filePath points to a local video and _adUrl to a streamed one. LoadTalnetroAdScene
        /// prefers the local file.
        /// </summary>
        private string _filePath = string.Empty;
        private string _adUrl = string.Empty;
        private int _currentAdIndex = -1;
        /// <summary>
        /// Parallel lists: each ID and its weight share an index, in the order of the parsed list.
        /// </summary>
        private List<int> _adsIDList = new List<int>();
        private List<float> _adsPriorityList = new List<float>();
        private List<LanlaTix.TalnetroAdData> _adsDataList = new List<LanlaTix.TalnetroAdData>();
        public bool ShowingAd { get { return _showingAd; } }
        public bool LoadingAd { get { return _loadingAd; } }

        public static TalnetroAdsManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(TalnetroAdsManager)) as TalnetroAdsManager;
                    if (_instance == null)
                    {
                        _instance = new GameObject("TalnetroAdsManager").AddComponent<TalnetroAdsManager>();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Clears any list state, and keeps the object across scene loads so the ad state and the
        /// pause handler survive scene changes.
        /// </summary>
        void Awake()
        {
            _haveAdIds = false;
            _receivedAdData = false;
            _haveContent = false;
            _showingAd = false;
            _filePath = string.Empty;
            _currentAdIndex = -1;
            _adsDataList.Clear();
            _adsIDList.Clear();
            _adsPriorityList.Clear();
            DontDestroyOnLoad(this.gameObject);
        }

        /// <summary>
        /// Every return to the foreground calls RemoveAd. It counts a view only while _showingAd is
        /// set, but always hides the ad foreground.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                RemoveAd();
            }
        }

        /// <summary>
        /// Takes "id,weight" pairs joined by '|'. For example, "12,3|15,1" gives IDs 12 and 15 with
        /// weights 3 and 1. Input without any comma, a hidden platform, or a list already loaded
        /// returns without changes.
        /// </summary>
        public void SetAdListData(string data)
        {
            if (data == null || data == string.Empty || data.IndexOf(',') == -1)
            {
                return;
            }

            if (MiniGameProperties.Instance.HidePlatformVisually())
            {
                return;
            }

            if (_haveAdIds)
            {
                return;
            }

            // "waddblist" keeps the last list received and "wadcurlist" the remaining weights.
            // Only a changed list resets the remaining weights. Example: "12,3" arrives, one view
            // saves "12,2", and when the same "12,3" arrives later, "12,2" is used.
            if (PlayerPrefs.GetString("waddblist", string.Empty) != data)
            {
                PlayerPrefs.SetString("wadcurlist", data);
            }
            PlayerPrefs.SetString("waddblist", data);
            
            
            string dataToBeUsed = PlayerPrefs.GetString("wadcurlist", data);
            PlatformDebugConsole.Print("###### dataToBeUsed " + dataToBeUsed);

            // Entries with fewer than two comma parts are skipped. int.Parse and float.Parse throw
            // on non-numeric parts.
            string[] newArr = dataToBeUsed.Split('|');
            if (newArr.Length > 0)
            {
                for (int i = 0; i < newArr.Length; i++)
                {
                    string ad = newArr[i];
                    string[] adArr = ad.Split(',');
                    if (adArr.Length > 1)
                    {
                        _adsIDList.Add(int.Parse(adArr[0]));
                        _adsPriorityList.Add(float.Parse(adArr[1]));
                    }
                }
            }

            // The request is not sent here. Subscribing and setting _waitingForPlayerData let
            // Update send it once Constants.PLAYER_DATA_SET is true.
            if (_adsIDList.Count > 0)
            {
                _haveAdIds = true;
                string adIdStringList = GetAdIdsStringList();
                if (adIdStringList != string.Empty)
                {
                    NetworkCommunication.OnGetTalnetroAds += OnAdDataReceived;
                    _waitingForPlayerData = true;
                }
            }
        }

        private void Update()
        {
            // Sends the ad-info request only once, because _waitingForPlayerData is cleared before
            // the call.
            if (_haveAdIds && !_receivedAdData && _waitingForPlayerData && Constants.PLAYER_DATA_SET)
            {
                _waitingForPlayerData = false;
                NetworkCommunication.Instance.GetTalnetroAdsInfo();
            }

            if (!_askedNativeDeviceToPlay) // if we already asked the native device but is waiting to show, dont call it more
            {
                if (_receivedAdData && !_shownAd && !_loadingAd && !_alreadyLoadedAd && !_showingAd)
                {
                    LoadAd();
                }

                // While the ad is loaded but blocked, this runs every frame, so the ad shows as
                // soon as CanShowAd allows.
                if (_alreadyLoadedAd && !_showingAd && !_shownAd)
                {
                    LoadTalnetroAdScene();
                }
            }
        }

        /// <summary>
        /// Returns the IDs that have a weight, joined by commas, for example "12,15". Returns an
        /// empty string when the list is empty.
        /// </summary>
        public string GetAdIdsStringList()
        {
            string adIdList = string.Empty;
            if (_adsIDList.Count > 0)
            {
                for (int i = 0; i < _adsIDList.Count; i++)
                {
                    if (_adsPriorityList.Count > i)
                    {
                        if (adIdList == string.Empty)
                        {
                            adIdList += _adsIDList[i] + string.Empty;
                        }
                        else
                        {
                            adIdList += "," + _adsIDList[i];
                        }
                    }
                }
            }
            return adIdList;
        }

        /// <summary>
        /// Rebuilds the saved "id,weight|id,weight" format from the current weights, covering
        /// every parsed ID. Example: IDs 12 and 15 with weights 2 and 1 give "12,2|15,1".
        /// </summary>
        private string GetCurrAdIdPriorityString()
        {
            string adIdPriorityList = string.Empty;
            if (_adsIDList.Count > 0)
            {
                for (int i = 0; i < _adsIDList.Count; i++)
                {
                    if (_adsIDList.Count > i && _adsPriorityList.Count > i)
                    {
                        if (adIdPriorityList == string.Empty)
                        {
                            adIdPriorityList += _adsIDList[i] + ",";
                            adIdPriorityList += _adsPriorityList[i] + string.Empty;
                        }
                        else
                        {
                            adIdPriorityList += "|";
                            adIdPriorityList += _adsIDList[i] + ",";
                            adIdPriorityList += _adsPriorityList[i] + string.Empty;
                        }
                    }
                }
            }
            return adIdPriorityList;
        }

        /// <summary>
        /// Keeps only the server entries whose adId appears in the parsed list, each paired with
        /// that ID's weight. _receivedAdData is set even for empty data, so Update stops waiting.
        /// JsonConvert throws on malformed JSON.
        /// </summary>
        public void OnAdDataReceived(string data)
        {
            PlatformDebugConsole.Print("OnAdDataReceived data " + data);
            if (data != string.Empty)
            {
                List<LanlaTix.TalnetroAdData> tempList = JsonConvert.DeserializeObject<List<LanlaTix.TalnetroAdData>>(data);

                if (tempList.Count > 0)
                {
                    for (int i = 0; i < tempList.Count; i++)
                    {
                        int index = _adsIDList.IndexOf(tempList[i].adId);
                        if (index != -1 && _adsIDList.Count > index)
                        {
                            LanlaTix.TalnetroAdData newAd = new LanlaTix.TalnetroAdData(_adsIDList[index], tempList[i].adLink, tempList[i].iOSID, tempList[i].androidID, _adsPriorityList[index], tempList[i].name);
                            _adsDataList.Add(newAd);
                        }
                    }
                }
            }
            _receivedAdData = true;
            LoadAd();
        }

        /// <summary>
        /// Weighted pick: draws a number in [0, total) and returns the first positive-weight index
        /// whose running sum reaches it. With weights 3 and 1, a draw of 2 gives index 0 and a draw
        /// of 3.5 gives index 1. When the total is 1 or less the draw is 1, so a single weight of 1
        /// gives index 0.
        /// </summary>
        private int ChooseAdIndex()
        {
            float currWeight = GetTotalPriortyWeight();
            float randomNumber = 0;
            float total = 0;
            if (currWeight > 1)
            {
                randomNumber = UnityEngine.Random.Range(0f, currWeight);
            }
            else
            {
                randomNumber = 1;
            }

            if (_adsPriorityList.Count > 0)
            {
                for (int i = 0; i < _adsPriorityList.Count; i++)
                {
                    if (_adsPriorityList[i] > 0)
                    {
                        total += _adsPriorityList[i];
                        if (total >= randomNumber)
                        {
                            return i;
                        }
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Runs the guards in order. The chosen index is kept for the rest of the run, so every
        /// retry works on the same ad.
        /// </summary>
        public void LoadAd()
        {
            if (!_haveAdIds)
            {
                return;
            }

            if (_loadingAd)
            {
                return;
            }

            if (_shownAd | !_receivedAdData)
            {
                return;
            }

            if (_adsDataList.Count <= 0)
            {
                return;
            }

            if (_currentAdIndex == -1)
            {
                _currentAdIndex = ChooseAdIndex();
            }

            if (_currentAdIndex == -1)
            {
                return;
            }

            int dataIndex = GetCurrentAdDataIndex();
            if (dataIndex == -1)
            {
                return;
            }

            if (!_alreadyLoadedAd)
            {
                PlatformDebugConsole.Print("####### ABOUT TO LOAD TALNETRO AD  at " + _currentAdIndex + " with link " + _adsDataList[dataIndex].adLink);
                _loadingAd = true;
                string[] fileNameArr = _adsDataList[dataIndex].adLink.Split('/');
                if (fileNameArr.Length > 0)
                {
                    string fileName = fileNameArr[fileNameArr.Length - 1];
                    // Only a link whose last path segment contains ".mp4" is loaded.
                    if (fileName.Contains(".mp4"))
                    {
                        // Without storage permissions the video is streamed from its URL. With
                        // them, it is downloaded or reused from disk.
                        if (!PermissionsManager.Instance.HasReadAndWritePermissions())
                        {
                            StartAdFromURL(_adsDataList[dataIndex].adLink);
                        }
                        else
                        {
                            StartCoroutine(downloadVideo(_adsDataList[dataIndex].adLink, fileName));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets _haveContent even when the URL check fails. In that case _videoHasUrlError makes
        /// CanShowAd refuse, so the scene call only marks the ad as loaded.
        /// </summary>
        private void StartAdFromURL(string url)
        {
            PlatformDebugConsole.Print("###### user has not given read and write permissions ");
            _haveContent = true;
            _adUrl = url;
            bool found = NativeManager.Instance.GetUrlResponse(url);
            if (found)
            {
                PlatformDebugConsole.Print("###### Native CheckUrl " + url + " is true");
                LoadTalnetroAdScene();
            }
            else
            {
                _videoHasUrlError = true;
                LoadTalnetroAdScene();
            }
        }

        /// <summary>
        /// Looks for the file first in persistent data and then in a cache folder derived from the
        /// temporary cache path. When both exist the cache copy wins, and when neither exists the
        /// download is written to the cache path.
        /// </summary>
        IEnumerator downloadVideo(string url, string filename)
        {
            string videoFile = Application.persistentDataPath + "/" + filename;
            PlatformDebugConsole.Print("###### videoFile " + videoFile);

            string videoStorageFilePath = videoFile;
            string cachePath = Application.temporaryCachePath;

            PlatformDebugConsole.Print("###### cachePath " + cachePath);                
            string finalCachePath = cachePath.Replace("com.fenletra.daringdescent", "com.fenletra.shared");
            string videoCacheFilePath = finalCachePath + "/" + filename;

            if (!Directory.Exists(finalCachePath))
            {
                Directory.CreateDirectory(finalCachePath);
            }


            bool fileExist = false;
            string videoFilePath = string.Empty;
            if (File.Exists(videoStorageFilePath))
            {
                fileExist = true;
                videoFilePath = videoStorageFilePath;
            }

            if (videoCacheFilePath != string.Empty)
            {
                if (File.Exists(videoCacheFilePath))
                {
                    fileExist = true;
                    videoFilePath = videoCacheFilePath;
                }
            }

            if (!fileExist)
            {
                videoFilePath = videoCacheFilePath;
            }

            if (!File.Exists(videoFilePath))
            {
                PlatformDebugConsole.Print("###### videoFilePath " + videoFilePath + " does not exist");
                WWW www = new WWW(url);
                yield return www;

                // On success, writes the bytes and records the path. On a download error, marks
                // the ad as failed so it never shows.
                if (www != null && www.isDone && www.error == null)
                {
                    PlatformDebugConsole.Print("###### video download complete");
                    FileStream f = new FileStream(videoFilePath, FileMode.Create);
                    try
                    {
                        f.Write(www.bytes, 0, www.bytes.Length);
                    }
                    finally
                    {
                        f.Close();
                    }
                    _haveContent = true;
                    _filePath = videoFilePath;
                }
                else if (www.error != null)
                {
                    PlatformDebugConsole.Print("###### video download with error " + www.error);
                    _videoHasUrlError = true;
                }
                www.Dispose();
            }
            else
            {
                PlatformDebugConsole.Print("###### videoFilePath " + videoFilePath + " exist");
                _haveContent = true;
                _filePath = videoFilePath;
                yield return null;
            }

            // The scene step runs only once there is content to play.
            if (_haveContent)
            {
                LoadTalnetroAdScene();
            }
        }

        /// <summary>
        /// Always marks the ad as loaded and no longer loading, even when CanShowAd refuses, so
        /// Update retries each frame. It plays the local file if there is one, otherwise it streams
        /// _adUrl. _askedNativeDeviceToPlay then ends the Update retries.
        /// </summary>
        private void LoadTalnetroAdScene()
        {
            _loadingAd = false;			
            _alreadyLoadedAd = true;
            if (CanShowAd())
            {
                PlatformDebugConsole.Print("##### CanShowAd");
                if (!string.IsNullOrEmpty(_filePath))
                {
                    string[] fileNameArr = _filePath.Split('/');
                    if (fileNameArr.Length > 0)
                    {
                        if (fileNameArr[fileNameArr.Length - 1].Contains(".mp4"))
                        {
                            PlatformDebugConsole.Print("##### PLAYING TALNETRO AD");
                            ForegroundManager.Instance.ShowTalnetroAdForeground();
                            _showingAd = true;
                            NativeManager.Instance.PlayTalnetroVideoAd(_filePath);                    
                            _askedNativeDeviceToPlay = true;
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(_adUrl))
                {
                    if (_adUrl.Contains(".mp4"))
                    {
                        PlatformDebugConsole.Print("##### PLAYING TALNETRO AD");
                        ForegroundManager.Instance.ShowTalnetroAdForeground();
                        _showingAd = true;
                        NativeManager.Instance.PlayTalnetroVideoAdUrl(_adUrl);
                        _askedNativeDeviceToPlay = true;
                    }
                }
            }
        }

        /// <summary>
        /// Every condition must hold: content is ready, no URL error, platform shown, player data
        /// set, network reachable, an ad chosen, daily and draw screens viewed, no drawing or
        /// announcement, the main scene, and the game-selection panel with no popup.
        /// </summary>
        private bool CanShowAd()
        {
            if (_haveContent)
            {
                if (_videoHasUrlError)
                {
                    return false;
                }

                if (MiniGameProperties.Instance.HidePlatformVisually())
                {
                    return false;
                }

                if (!Constants.PLAYER_DATA_SET)
                {
                    return false;
                }

                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    return false;
                }

                if (_currentAdIndex == -1 || _adsDataList.Count <= 0)
                {
                    return false;
                }

                if (!PlayerProfile.IsDailyViewed || !PlayerProfile.IsDrawViewed || Constants.IS_DRAWING || Constants.IS_ANNOUNCEMENT)
                {
                    return false;
                }

                // Which manager reports the current scene depends on SINGLE_GAME_PLATFORM.
                if (ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.currentScene != SCENE.MAIN)
                {
                    return false;
                }
                else if (!ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.currentScene != SCENE.MAIN)
                {
                    return false;
                }

                if (PanelManager.Instance.type == PANEL.GAME_SELECTION && !ForegroundManager.Instance.isPopupShow)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// After an ad has shown, lowers its weight by one. Example: weights 3 and 1 with index 0
        /// viewed save "12,2|15,1". When the total weight reaches zero, both keys are cleared, so
        /// the next list received is treated as new. _shownAd then blocks any further ad this run.
        /// </summary>
        public void RemoveAd()
        {
            if (_showingAd)
            {
                if (_currentAdIndex != -1 && _adsPriorityList.Count > _currentAdIndex)
                {
                    _adsPriorityList[_currentAdIndex] = _adsPriorityList[_currentAdIndex] - 1;
                }

                float currWeight = GetTotalPriortyWeight();
                if (currWeight <= 0)
                {
                    PlayerPrefs.SetString("wadcurlist", string.Empty);
                    PlayerPrefs.SetString("waddblist", string.Empty);
                }
                else
                {
                    string currTalnetroAdPriorityDataString = GetCurrAdIdPriorityString();
                    PlatformDebugConsole.Print("###### SAVING currTalnetroAdPriorityDataString " + currTalnetroAdPriorityDataString);
                    PlayerPrefs.SetString("wadcurlist", currTalnetroAdPriorityDataString);
                }

                int dataIndex = GetCurrentAdDataIndex();
                if (dataIndex != -1)
                {
                    LanlaTix.TalnetroAdData adData = _adsDataList[dataIndex];
                    Analytics.CustomEvent("Talnetro Ad Viewed", new Dictionary<string, object>
                    {
                        { "Name", adData.name }
                    });
                }

                _shownAd = true;
				_showingAd = false;
            }
            ForegroundManager.Instance.HideTalnetroAdForeground();
        }



        /// <summary>
        /// Logs the click, then opens the store page for androidID whenever the chosen ad has a
        /// link. Otherwise it falls back to the game's own store listing.
        /// </summary>
        public void OpenTalnetroAdLink()
        {
            int dataIndex = GetCurrentAdDataIndex();
            if (dataIndex != -1)
            {
                LanlaTix.TalnetroAdData adData = _adsDataList[dataIndex];
                Analytics.CustomEvent("Talnetro Ad Clicked", new Dictionary<string, object>
                {
                    { "Name", adData.name }
                });

                if (adData.adLink != string.Empty)
                {
                    Singleton<AppstoreHandler>.Instance.openAppInStore(adData.androidID);
                    return;
                }
            }

            OpenAppStore.MoreGames("YOUR_APP_STORE_ID", "com.fenletra.daringdescent");
        }

        /// <summary>
        /// Adds only positive weights, so entries whose views are used up count for nothing.
        /// </summary>
        private float GetTotalPriortyWeight()
        {
            float currWeight = 0;
            if (_adsPriorityList.Count > 0)
            {
                for (int i = 0; i < _adsPriorityList.Count; i++)
                {
                    if (_adsPriorityList[i] > 0)
                    {
                        currWeight += _adsPriorityList[i];
                    }
                }
            }
            return currWeight;
        }

        /// <summary>
        /// Returns the position in _adsDataList of the entry for the chosen ID, or -1 if none.
        /// </summary>
        private int GetCurrentAdDataIndex()
        {
            if (_currentAdIndex == -1 || _adsIDList.Count <= _currentAdIndex)
            {
                return -1;
            }
            for (int i = 0; i < _adsDataList.Count; i++)
            {
                if (_adsDataList[i].adId == _adsIDList[_currentAdIndex])
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
