/*
 * Bridges Unity code to a native Android plugin object: request methods call into it through
 * AndroidJavaObject, while the result methods at the end relay string or signal inputs into static
 * C# events or into TalnetroAdsManager. The plugin reference is static and set in Awake, so plugin
 * requests work only after the component has woken; the Instance getter brings this about by
 * finding or creating the component. In the Windows editor no plugin is loaded. There each method
 * returns a fixed default, does nothing, or calls its own result method to simulate a reply.
 */
using System;

using UnityEngine;

namespace TALNETRO
{
    public class NativeManager : MonoBehaviour
    {
        #region Events
        
        /// <summary>
        /// Static events raised by the result methods below; nothing in this class removes their
        /// subscribers.
        /// </summary>
        public static event System.Action<string> photoReturnSucceededEvent;
        
        public static event System.Action photoReturnCanceledEvent;
        
        public static event System.Action photoReturnFailedEvent;
        
        
        public static event System.Action<string> imageReturnSucceededEvent;
        
        public static event System.Action imageReturnCanceledEvent;
        
        public static event System.Action imageReturnFailedEvent;
        
        /// <summary>
        /// Carries whether the user accepted and the id given to the latest AlertMessage.
        /// </summary>
        public static event System.Action<bool, int> alertEvent;
        
        public static event System.Action<string> sendFBMessageEvent;
        
        public static event System.Action<string> getContactListSMSEvent;
        
        public static event System.Action<string> getContactListEMAILEvent;
        
        public static event System.Action<string> smsFinishedEvent;
        
        public static event System.Action<string> emailFinishedEvent;
        
        public static event System.Action userCancelEvent;

        public static event System.Action<string> onRegisterAndroidPush;
        
        #endregion
    
        /// <summary>
        /// Shared by all instances and still null in the Windows editor, which is why each call
        /// into it sits behind the same platform check.
        /// </summary>
        private static AndroidJavaObject _platformPlugin;
                    
        private static NativeManager instance;


        /// <summary>
        /// Id of the latest AlertMessage, echoed in alertEvent; a second alert sent before the
        /// first is answered overwrites it.
        /// </summary>
        private int _id;

        /// <summary>
        /// Returns a component already in the scene, otherwise creates a GameObject carrying one.
        /// Unity runs Awake during AddComponent on an active new object, so the plugin is fetched
        /// before the getter returns.
        /// </summary>
        public static NativeManager Instance
        {

            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType(typeof(NativeManager)) as NativeManager;
                    
                    if (instance == null)
                    {

                        GameObject manager = new GameObject("NativeManager");
                        instance = manager.AddComponent<NativeManager>();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Kept across scene loads so the result methods stay reachable. The plugin comes from the
        /// Java class's static instance method, and the class wrapper is disposed right after.
        /// </summary>
        void Awake()
        {
            DontDestroyOnLoad(gameObject);

            // Only the Windows editor is excluded, so every other platform takes the native path.
            if (Application.platform != RuntimePlatform.WindowsEditor)
            {
                using (AndroidJavaClass jc = new AndroidJavaClass("com.fenletra.winrplatformbridge.PlatformBridge"))
                {
                    _platformPlugin = jc.CallStatic<AndroidJavaObject>("instance");
                }
            }
        }
            
        /// <summary>
        /// A title containing the literal Big Time has it replaced by MiniGameProperties' name, or
        /// by a converted fixed name when that is null or empty. The id is stored before the native
        /// alert so the answer can be paired with it.
        /// </summary>
        public void AlertMessage(string title, string description, int id = 0)
        {
            if (title.Contains("Big Time"))
            {
                string replaceBigTime = MiniGameProperties.Instance.SpecialiOSName();
                if (!string.IsNullOrEmpty(replaceBigTime))
                    title = title.Replace("Big Time", replaceBigTime);
                else
                    title = title.Replace("Big Time", Conversion.SeperateByCapLetter("DaringDescent"));
            }
            
            _id = id;
            if (Application.platform != RuntimePlatform.WindowsEditor)
            {
                _platformPlugin.Call("AlertMessage", title, description);
            }
        }


        /// <summary>
        /// Returns the plugin's string for the given project number, or an empty string in the
        /// editor.
        /// </summary>
        public string InitPushNotificationAndroid(string projectNumber)
        {
            if (Application.platform != RuntimePlatform.WindowsEditor)
            {
                return _platformPlugin.Call<string>("InitNotication", projectNumber);
            }

            return string.Empty;
        }
        
        /// <summary>
        /// Editor defaults differ: this reports notifications enabled, while the share checks below
        /// report false.
        /// </summary>
        public bool IsNoticationEnabled()
        {
            if (Application.platform != RuntimePlatform.WindowsEditor)
            {
                return _platformPlugin.Call<bool>("IsNoticationEnabled");
            }
            else
                return true;
        }
        
        public bool CanSendFBMessage()
        {
            if (Application.platform != RuntimePlatform.WindowsEditor)
            {
                return _platformPlugin.Call<bool>("CanSendFBMessage");
            }
            else
                return false;
        }
        
        /// <summary>
        /// In the editor it answers at once, so sendFBMessageEvent subscribers receive the string
        /// error.
        /// </summary>
        public void SendFBMessage(string link, string name, string caption, string picture, string linkDescription)
        {
            if (Application.platform != RuntimePlatform.WindowsEditor)
            {
                _platformPlugin.Call("SendFBMessage", link, name, caption, picture, linkDescription);
            }
            else
                sendFBMessage("error");
        }
        
        public bool CanSendWhatsAppMessage()
        {
            if (Application.platform != RuntimePlatform.WindowsEditor)
            {
                return _platformPlugin.Call<bool>("CanSendWhatsAppMessage");
            }
            else
                return false;
        }
        
        public void SendWhatsAppMessage(string message)
        {
            if (Application.platform != RuntimePlatform.WindowsEditor)
            {
                _platformPlugin.Call("SendWhatsAppMessage", message);
            }
        }
        
        /// <summary>
        /// In the editor a fixed JSON array of sample contacts goes to contactListSMS, giving
        /// subscribers data to parse without a device.
        /// </summary>
        public void AskForContactSMS()
        {
            if (Application.platform != RuntimePlatform.WindowsEditor)
            {
                _platformPlugin.Call("AskForContactSMS");
            }
            else {
                contactListSMS("[{\"fName\" : \"Alex\", \"lName\" : \"Sample\" , \"phones\" : [\"555-010-0001\"]},{ \"fName\" : \"James\", \"lName\" : \"Smith\" , \"phones\" : [\"+1-555-010-0002\",\"555-010-0003\",\"555-010-0004\"]}]");
            }
        }
        
        /// <summary>
        /// The editor path reports Sent through smsFinishedWithResult, so the flow after sending
        /// still runs.
        /// </summary>
        public void SendSMSMessage(string body, string phones)
        {
            if (Application.platform != RuntimePlatform.WindowsEditor)
            {
                _platformPlugin.Call("SendSMSMessage", body, phones);
            }
            else
            {
                smsFinishedWithResult("Sent");
            }
        }
        
        /// <summary>
        /// Only body, header and emails reach the plugin; in the editor the result is Sent.
        /// </summary>
        public void SendEmailMessage(string body, string header, string emails, bool isHTML)
        {
            if (Application.platform != RuntimePlatform.WindowsEditor)
            {
                _platformPlugin.Call("SendEmailMessage", body, header, emails);
            }
            else
            {
                emailFinishedWithResult("Sent");
            }
        }
        
        /// <summary>
        /// The editor path passes a longer fixed JSON sample to contactListEMAIL, which includes
        /// repeated addresses.
        /// </summary>
        public void AskForContactEMAIL()
        {
            if (Application.platform != RuntimePlatform.WindowsEditor)
            {
                _platformPlugin.Call("AskForContactEMAIL");
            }
            else {
                contactListEMAIL("[{\"fName\":\"Alex\",\"lName\":\"Sample\", \"emails\":[\"alex@home.example\", \"alex.second@mail.example\"]},{\"fName\":\"Alex\",\"lName\":\"TALNETRO\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex.sample@work.example\",\"lName\":\" \", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex1\",\"lName\":\"Sample1\", \"emails\":[\"alex.sample@work.example\", \"alex@home.example\"]},{\"fName\":\"alex2\",\"lName\":\"Sample2\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex3\",\"lName\":\"Sample3\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex4\",\"lName\":\"Sample4\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex5\",\"lName\":\"Sample5\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex6\",\"lName\":\"Sample6\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex7\",\"lName\":\"Sample7\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex8\",\"lName\":\"Sample8\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex9\",\"lName\":\"Sample9\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex10\",\"lName\":\"Sample10\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex11\",\"lName\":\"Sample11\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex12\",\"lName\":\"Sample12\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex13\",\"lName\":\"Sample13\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex14\",\"lName\":\"Sample14\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex15\",\"lName\":\"Sample15\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex16\",\"lName\":\"TTT Sample16\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex17\",\"lName\":\"TTT Sample17\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex18\",\"lName\":\"TTT Sample18\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex19\",\"lName\":\"TTT Sample19\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex20\",\"lName\":\"TTT Sample20\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex21\",\"lName\":\"TTT Sample21\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex22\",\"lName\":\"TTT Sample22\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex23\",\"lName\":\"TTT Sample23\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex24\",\"lName\":\"TTT Sample24\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex25\",\"lName\":\"TTT Sample25\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex26\",\"lName\":\"Sample26\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex27\",\"lName\":\"Sample27\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex28\",\"lName\":\"Sample28\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex29\",\"lName\":\"Sample29\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex30\",\"lName\":\"Sample30\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex31\",\"lName\":\"Sample31\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex32\",\"lName\":\"Sample32\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex33\",\"lName\":\"Sample33\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex34\",\"lName\":\"Sample34\", \"emails\":[\"alex.sample@work.example\"]},{\"fName\":\"alex30\",\"lName\":\"Sample35\", \"emails\":[\"alex.sample@work.example\"]}]");
            }
        }
        
        #region VIDEO
        /// <summary>
        /// Returns the plugin's directory string, or an empty string in the editor.
        /// </summary>
        public string GetExternalDirectory()
        {
            if (Application.platform != RuntimePlatform.WindowsEditor)
            {
                return _platformPlugin.Call<string>("GetExternalDirectory");
            }
            else
                return string.Empty;
        }
        
        /// <summary>
        /// False in the editor, so any path counts as absent there.
        /// </summary>
        public bool PathExist(string path)
        {
            if (Application.platform != RuntimePlatform.WindowsEditor)
            {
                return _platformPlugin.Call<bool>("PathExist", path);
            }
            else
                return false;
        }
            
        /// <summary>
        /// Passes the current activity, the path and a fixed float to the plugin. In the editor the
        /// ad closes at once through onTalnetroAdClose, which removes it in TalnetroAdsManager.
        /// </summary>
        public void PlayTalnetroVideoAd(string videoPath)
        {
            if (Application.platform != RuntimePlatform.WindowsEditor)
            {
                _platformPlugin.Call("ShowVideoAd", GetAndroidActitivy(), videoPath, 1500f);
            }
            else
                onTalnetroAdClose(string.Empty);
        }
            
        /// <summary>
        /// Same as PlayTalnetroVideoAd, except that the plugin is given a URL instead of a file
        /// path.
        /// </summary>
        public void PlayTalnetroVideoAdUrl(string url)
        {
            if (Application.platform != RuntimePlatform.WindowsEditor)
            {
                _platformPlugin.Call("ShowVideoAdUrl", GetAndroidActitivy(), url, 1500f);
            }
            else
                onTalnetroAdClose(string.Empty);
        }
            
        /// <summary>
        /// The editor path also closes the ad, as there is no plugin to resume.
        /// </summary>
        public void ResumeTalnetroAdVideo()
        {
            if (Application.platform != RuntimePlatform.WindowsEditor)
            {
                _platformPlugin.Call("ResumeTalnetroVideoAd");
            }
            else
                onTalnetroAdClose(string.Empty);
        }
        #endregion

		/// <summary>
		/// The permission checks below each pass the current activity and report false in the
		/// editor, so editor code takes the not-granted path.
		/// </summary>
		public bool HasReadAndWritePermission()
		{
			if (Application.platform != RuntimePlatform.WindowsEditor)
			{
				return _platformPlugin.Call<bool>("HasReadAndWritePermission",GetAndroidActitivy());
			}
			else
				return false;
		}

		/// <summary>
		/// Only starts the request; no outcome comes back from this call.
		/// </summary>
		public void AskForReadAndWritePermission()
		{
			if (Application.platform != RuntimePlatform.WindowsEditor)
			{
				 _platformPlugin.Call("AskForReadAndWritePermission",GetAndroidActitivy());
			}
		}
		
		public bool HasLocationPermission()
		{
			if (Application.platform != RuntimePlatform.WindowsEditor)
			{
				return _platformPlugin.Call<bool>("HasLocationPermission",GetAndroidActitivy());
			}
			else
				return false;
		}

		public void AskForDeviceLocationPermission()
		{
			if (Application.platform != RuntimePlatform.WindowsEditor)
			{
				 _platformPlugin.Call("AskForDeviceLocationPermission",GetAndroidActitivy());
			}
		}

		public bool HasContactPermissions()
		{
			if (Application.platform != RuntimePlatform.WindowsEditor)
			{
				return _platformPlugin.Call<bool>("HasContactPermissions",GetAndroidActitivy());
			}
			else
				return false;
		}

		/// <summary>
		/// Calls the plugin's isEmulator check; false in the editor.
		/// </summary>
		public bool UsingEmulator()
		{
			if (Application.platform != RuntimePlatform.WindowsEditor)
			{
				return _platformPlugin.Call<bool>("isEmulator",GetAndroidActitivy());
			}
			else
				return false;
		}

		public void AskForDeviceContactsPermission()
		{
			if (Application.platform != RuntimePlatform.WindowsEditor)
			{
				_platformPlugin.Call("AskForDeviceContactsPermission",GetAndroidActitivy());
			}
		}

		/// <summary>
		/// Calls the plugin's installedByGooglePlay check; false in the editor.
		/// </summary>
		public bool InstalledAppFromLegalStore() {
			if (Application.platform != RuntimePlatform.WindowsEditor)
			{
				return _platformPlugin.Call<bool>("installedByGooglePlay",GetAndroidActitivy());
			}
			else
				return false;
		}

		public bool IsAppDebuggable() {
			if (Application.platform != RuntimePlatform.WindowsEditor)
			{
				return _platformPlugin.Call<bool>("checkDebuggable",GetAndroidActitivy());
			}
			else
				return false;	
		}

		/// <summary>
		/// debugMode is forwarded along with the activity; nothing happens in the editor.
		/// </summary>
		public void InitializeCrashlytics(bool debugMode = false) {
			if (Application.platform != RuntimePlatform.WindowsEditor)
			{
				_platformPlugin.Call("InitializeCrashlytics",GetAndroidActitivy(),debugMode);
			}
		}


        /// <summary>
        /// The plugin returns an integer code, which is also printed to the debug console. Only
        /// exactly 200 gives true; any other code, or the editor, gives false.
        /// </summary>
        public bool GetUrlResponse(string url)
        {
            if (Application.platform != RuntimePlatform.WindowsEditor)
            {
                var  responseCode = _platformPlugin.Call<int>("GetUrlResponse", url);
                PlatformDebugConsole.Print("NativeManager GetUrlResponse responseCode = "+responseCode);
                if (responseCode == 200)
                {
                    return true;
                }
            }
            return false;
        
        }
        
        /// <summary>
        /// Reads UnityPlayer.currentActivity afresh on each call. The class wrapper is disposed;
        /// the returned activity object is not.
        /// </summary>
        public static AndroidJavaObject GetAndroidActitivy(){
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                return jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }
            
        #region Interface Result
        /// <summary>
        /// Each result method relays its input into the matching static event and skips the event
        /// when nobody is subscribed.
        /// </summary>
        public void photoReturnSucceeded(string filePath)
        {
            if (photoReturnSucceededEvent != null)
            {
                photoReturnSucceededEvent(filePath);
            }
        }
        
        public void photoReturnCanceled()
        {
            if (photoReturnCanceledEvent != null)
            {
                photoReturnCanceledEvent();
            }
        }
        
        public void photoReturnFailed()
        {
            if (photoReturnFailedEvent != null)
            {
                photoReturnFailedEvent();
            }
        }
        
        public void imageReturnSucceeded(string filePath)
        {
            if (imageReturnSucceededEvent != null)
            {
                imageReturnSucceededEvent(filePath);
            }
        }
        
        public void imageReturnCanceled()
        {
            if (imageReturnCanceledEvent != null)
            {
                imageReturnCanceledEvent();
            }
        }
        
        public void imageReturnFailed()
        {
            if (imageReturnFailedEvent != null)
            {
                imageReturnFailedEvent();
            }
        }
        
        /// <summary>
        /// Any data other than exactly 0, including empty, counts as accepted. Example: 0 gives
        /// false and 1 gives true, each paired with the id stored by AlertMessage.
        /// </summary>
        public void alertTrueFalse(string data)
        {
            if (alertEvent != null)
            {
                bool accepted  = data == "0"? false : true;
                alertEvent(accepted, _id);
            }
        }
        
        public void sendFBMessage(string data)
        {
            if (sendFBMessageEvent != null)
            {
                sendFBMessageEvent(data);
            }
        }
        
        public void contactListSMS(string data)
        {
            if (getContactListSMSEvent != null)
            {
                getContactListSMSEvent(data);
            }
        }
        
        public void contactListEMAIL(string data)
        {
            if (getContactListEMAILEvent != null)
            {
                getContactListEMAILEvent(data);
            }
        }
        
        public void smsFinishedWithResult(string data)
        {
            if (smsFinishedEvent != null)
            {
                smsFinishedEvent(data);
            }
        }
        
        public void emailFinishedWithResult(string data)
        {
            if (emailFinishedEvent != null)
            {
                emailFinishedEvent(data);
            }
        }
        
        public void dismissingViewController()
        {
            if (userCancelEvent != null)
            {
                userCancelEvent();
            }
        }

        /// <summary>
        /// Forwards the push registration id to onRegisterAndroidPush subscribers.
        /// </summary>
        public void onRegister(string id) {
            if (onRegisterAndroidPush != null) {
                onRegisterAndroidPush(id);
            }
        }
        
        /// <summary>
        /// Logs the data and removes the current ad. This is also the editor response to each video
        /// ad request above.
        /// </summary>
        public void onTalnetroAdClose(string data)
        {
            UnityEngine.Debug.Log("CLOSE TALNETRO AD LINK " + data);
            TalnetroAdsManager.Instance.RemoveAd();
        }

        /// <summary>
        /// Removes the ad before asking TalnetroAdsManager to open its link.
        /// </summary>
        public void openTalnetroAdLink(string data)
        {
            UnityEngine.Debug.Log("OPEN TALNETRO AD LINK!!!!!");
            TalnetroAdsManager.Instance.RemoveAd();
            TalnetroAdsManager.Instance.OpenTalnetroAdLink();
        }
        
        public void closePermissionPopUp(string data) {
        }
        #endregion
        
    }
}
