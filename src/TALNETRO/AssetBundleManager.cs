/*
 * Downloads asset bundles by URL and version, keeps the loaded ones in a static dictionary, and
 * serves, loads assets from and unloads them. Overloads taking AssetInfo or GameInfo build the URL
 * from the id through GetURL and forward to the string-based methods. A download coroutine must
 * finish before GetAssetBundle, GetAssetBundles or LoadObject can find a bundle, because those
 * only read the dictionary. Progress and the last loaded asset live in shared static fields, so
 * overlapping loads report through the same values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TALNETRO
{
	public static class AssetBundleManager
	{
		/// <summary>
		/// Raised once for each URL whose download reports an error; the failed bundle is not
		/// stored.
		/// </summary>
		public delegate void LoadingFailed();
		public static event LoadingFailed OnFailed;

		/// <summary>
		/// Dictionary entry; assetBundle is filled only after a successful download and set to null
		/// again on unload.
		/// </summary>
		class AssetBundleRef {
			public AssetBundle assetBundle = null;
			public int version;
			public string url;

			public AssetBundleRef (string strUrlIn, int intVersionIn) { 
				url = strUrlIn; 
				version = intVersionIn;
			}
		};
		/// <summary>
		/// Keyed by the URL text followed by the version digits, e.g. a URL ending "a_castle" with
		/// version 5 gives a key ending "a_castle5".
		/// </summary>
		static Dictionary<string, AssetBundleRef> dictAssetBundleRefs;

		static AssetBundleManager ()
		{ 
			dictAssetBundleRefs = new Dictionary<string, AssetBundleRef> (); 
		}

	    private const string SERVER = "https://bundles.example/";
	    private const string PATH = "bndls/";
	    private const string GAME_SUFFIX = "";
	    public static readonly bool IS_LOCAL = false;
		
		private static readonly string URL = SERVER;

		private static UnityEngine.Object _obj = null;
		public static float LoaderProgress
		{
			get{return _progress;}
		}

		private static float _progress = 0f; 

		public static Object LoadedObject 
		{
			get { return _obj; }
		}

	    /// <summary>
	    /// Builds "a_" plus the lower-cased name, then picks the folder from the version stored in
	    /// PlayerPrefs, with Constants.BUNDLE_VERSION as the default. A stored value of 0 puts the
	    /// bundle directly under the server root. Otherwise it goes under PATH and the version,
	    /// e.g. "Castle" with version 7 gives URL + "bndls/7/a_castle".
	    /// </summary>
	    private static string GetURL(string fileName)
	    {
	        string bundleName = "a_" + fileName.ToLower() + GAME_SUFFIX;
	        string fullUrl;
	        int bundleNetworkVersion = PlayerPrefs.GetInt("BigTimeBundleVersion", Constants.BUNDLE_VERSION);
	        if (bundleNetworkVersion == 0)
	        {
	            fullUrl = AssetBundleManager.URL + bundleName;
	        }
	        else {
	            fullUrl = AssetBundleManager.URL + PATH + bundleNetworkVersion + "/" + bundleName;
	        }

	        PlatformDebugConsole.Print("url = " + fullUrl, false);

	        // When IS_LOCAL is set, the URL instead points at a file in the AssetBundles folder
	        // beside the project's Assets folder.
	        if (IS_LOCAL)
	            fullUrl = "file://" + Application.dataPath.Replace("Assets", "AssetBundles/" + Constants.BUNDLE_VERSION + "/Android/rename/" + bundleName);

	        return fullUrl;
	    }

	    public static AssetBundle[] GetAssetBundles(AssetInfo[] assetsInfo, int version)
	    {
	        string[] url = new string[assetsInfo.Length];
	        for (int i = 0; i < assetsInfo.Length; i++)
	        {
	            string bundleName = GetURL(assetsInfo[i].Id.ToString());
	            url[i] = bundleName;
	        }
	        return GetAssetBundles(url, version);
	    }

	    /// <summary>
	    /// URLs are computed right away; the returned enumerator does nothing until the caller runs
	    /// it, e.g. through StartCoroutine.
	    /// </summary>
	    public static IEnumerator DownloadAssetBundles(AssetInfo[] assetsInfo, int version)
	    {
	        string[] url = new string[assetsInfo.Length];
	        for (int i = 0; i < assetsInfo.Length; i++)
	        {
	            string bundleName = GetURL(assetsInfo[i].Id.ToString());
	            url[i] = bundleName;
	        }
			return DownloadAssetBundles (url, version);
	    }
		
	    public static AssetBundle GetAssetBundle(AssetInfo assetInfo, int version)
	    {
	        string url = GetURL(assetInfo.Id.ToString());
			return GetAssetBundle (url, version);
	    }

		public static IEnumerator DownloadAssetBundle(AssetInfo assetInfo, int version)
		{
			string url = GetURL (assetInfo.Id.ToString());
			return DownloadAssetBundle (url, version);
		}
		
		public static void Unload (AssetInfo assetInfo, int version, bool allObjects = true)
	    {
	        string url = GetURL(assetInfo.Id.ToString());
			Unload (url, version, allObjects);
		}
		
		public static IEnumerator LoadObject<T> (AssetInfo assetInfo, int version, string assetName) where T : Object
		{
	        string url = GetURL(assetInfo.Id.ToString());
	        return LoadObject<T>(url, version, assetName);
		}
		
		public static AssetBundle GetAssetBundle (GameInfo gameInfo, int version)
		{
			string url = GetURL (gameInfo.IdAsString);
	        return GetAssetBundle(url, version);
		}

		public static IEnumerator DownloadAssetBundle (GameInfo gameInfo, int version)
		{
			string url = GetURL (gameInfo.IdAsString);
			return DownloadAssetBundle (url, version);
		}
		
		public static void Unload (GameInfo gameInfo, int version, bool allObjects = true)
		{
			string url = GetURL (gameInfo.IdAsString);
			Unload (url, version, allObjects);
		}
		
		public static IEnumerator LoadObject<T> (GameInfo gameInfo, int version, string assetName) where T : Object
		{				
			string url = GetURL (gameInfo.IdAsString);
			return LoadObject<T> (url, version, assetName);
		}

		
		/// <summary>
		/// A null or empty asset name returns the bundle's mainAsset at once. Otherwise the asset
		/// is loaded asynchronously by name and type T, with _progress updated each frame and reset
		/// to 0 when done. _obj is cleared first, so LoadedObject reads null while loading or when
		/// the bundle is not in the dictionary.
		/// </summary>
		private static IEnumerator LoadObject<T>(string url, int version, string assetName) where T : Object
		{
			AssetBundle bundle = GetAssetBundle (url, version);
			_obj = null;
			if (bundle != null) {
				if (assetName == string.Empty || assetName == null) {
					_obj = bundle.mainAsset; 
				} else {	
					AssetBundleRequest req = bundle.LoadAssetAsync (assetName, typeof(T));	
					while(!req.isDone)
					{
						_progress = req.progress;
						yield return new WaitForEndOfFrame();
					}
					_progress = 0;
					yield return req; 
					_obj = (T)req.asset;
				}
			}
		}

		/// <summary>
		/// Only a lookup, never a download: a hit sets _progress to 1, and a miss returns null.
		/// </summary>
		public static AssetBundle GetAssetBundle (string url, int version)
		{
			string keyName = url + version.ToString (); 
			AssetBundleRef abRef;
			
			if (dictAssetBundleRefs.TryGetValue (keyName, out abRef)) { 
				_progress = 1f;
				return abRef.assetBundle;
			}
			return null;
		}

		/// <summary>
		/// Returns null rather than a partial array as soon as any URL is not yet loaded.
		/// </summary>
		public static AssetBundle[] GetAssetBundles (string[] urls, int version)
		{
	        AssetBundle[] ret = new AssetBundle[urls.Length];
	        for (int i = 0; i < urls.Length; i++)
	        {
	            string keyName = urls[i] + version.ToString();
	            AssetBundleRef abRef;

	            if (dictAssetBundleRefs.TryGetValue(keyName, out abRef))
	            {
	                _progress = 1f;
	                ret[i] = abRef.assetBundle;
	            }
	            else {
	                return null;
	            }
	        }
			return ret;
		}
		
		/// <summary>
		/// Downloads one URL after another, giving each an equal share of _progress. With 4 URLs,
		/// the third (i = 2) at half progress gives 0.5 × 0.25 + 2/4 = 0.625. An already loaded URL
		/// jumps straight to (i + 1)/4. A failure raises OnFailed and moves on to the next URL.
		/// </summary>
		public static IEnumerator DownloadAssetBundles (string[] urls, int version)
		{
	        for (int i = 0; i < urls.Length; i++)
	        {
	            string keyName = urls[i] + version.ToString();
	            if (dictAssetBundleRefs.ContainsKey(keyName))
	            {
	                _progress = (float)(i + 1) / urls.Length;
	            }
	            else
	            {
	                using (WWW www = WWW.LoadFromCacheOrDownload(urls[i], version))
	                {
	                    // Leaves the loop as soon as the request finishes or reports an error.
	                    while (www != null && !www.isDone && string.IsNullOrEmpty(www.error))
	                    {
	                        _progress = www.progress * (1f / urls.Length) + (float)i / urls.Length;
	                        yield return new WaitForEndOfFrame();
	                    }

	                    if (!string.IsNullOrEmpty(www.error))
	                    {
	                        Debug.Log("WWW download asset bundle failed:" + www.error);
	                        www.Dispose();
	                        // check first time load is success
	                        if (OnFailed != null)
	                        {
	                            OnFailed();
	                        }
	                    }
	                    else
	                    { //success   
	                        // Yields once more before the bundle is read, then stores it under the
	                        // same key the lookups build.
	                        yield return www;
	                        AssetBundleRef abRef = new AssetBundleRef(urls[i], version);
	                        abRef.assetBundle = www.assetBundle;
	                        dictAssetBundleRefs.Add(keyName, abRef);
	                    }
	                }
	            }
	        }
	    }
		
		/// <summary>
		/// Single-bundle version of the loop above; _progress follows the request directly from 0
		/// to 1.
		/// </summary>
		public static IEnumerator DownloadAssetBundle (string url, int version)
		{
			string keyName = url + version.ToString (); 
		
		
			if (dictAssetBundleRefs.ContainsKey (keyName)) {
				_progress = 1f;
				yield return null;
			} else {
				using (WWW www = WWW.LoadFromCacheOrDownload(url, version)) {
					while(www != null  && !www.isDone && string.IsNullOrEmpty(www.error))
					{
						_progress = www.progress;
						yield return new WaitForEndOfFrame();
					} 

					if (!string.IsNullOrEmpty(www.error)) {  
						Debug.Log ("WWW download asset bundle failed:" + www.error); 
						www.Dispose(); 
						// check first time load is success
						if (OnFailed != null)
						{
							OnFailed();
						}
					} else {  //success   
						yield return www;
						AssetBundleRef abRef = new AssetBundleRef (url, version);
						abRef.assetBundle = www.assetBundle;
						dictAssetBundleRefs.Add (keyName, abRef);
					} 
				} 
			}
		}
		
		/// <summary>
		/// Does nothing for an unknown key. With allObjects true, Unity also destroys the objects
		/// already loaded from the bundle.
		/// </summary>
		public static void Unload (string url, int version, bool allObjects) 
		{ 
			string keyName = url + version.ToString (); 

			AssetBundleRef abRef; 

			if (dictAssetBundleRefs.TryGetValue(keyName, out abRef)) { 
				abRef.assetBundle.Unload(allObjects); 
				abRef.assetBundle = null;
				dictAssetBundleRefs.Remove(keyName); 
			} 
		}
	}
}
