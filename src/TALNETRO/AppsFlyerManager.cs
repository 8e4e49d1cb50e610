/*
 * Keeps one AppsFlyer setup object that survives scene loads, and starts AppsFlyer tracking when a
 * dev key is configured. The Instance getter reuses an existing scene object or creates a new one.
 * Awake marks it to persist across scenes. Start either initializes AppsFlyer with the key from
 * MiniGameProperties or destroys the object when that key is null or empty.
 */
using UnityEngine;

namespace TALNETRO
{
	public class AppsFlyerManager : MonoBehaviour
	{
	    static private AppsFlyerManager instance;
	    static public AppsFlyerManager Instance
	    {
	        get
	        {
	            if (instance == null)
	            {
	                instance = FindObjectOfType(typeof(AppsFlyerManager)) as AppsFlyerManager;
	                
	                if (instance == null)
	                {
	                    instance = new GameObject("AppsFlyerManager").AddComponent<AppsFlyerManager>();
	                }
	            }

	            return instance;
	        }
	    }

	    
	    private void Awake()
	    {
	        DontDestroyOnLoad(gameObject);
		}

	    private void Start()
	    {
	        if (!string.IsNullOrEmpty(MiniGameProperties.Instance.AppFlyerDevKey()))
	        {
	            AppsFlyer.setAppsFlyerKey(MiniGameProperties.Instance.AppFlyerDevKey());
	            AppsFlyer.setAppID("YOUR_APPSFLYER_APP_ID");
	            AppsFlyer.init(MiniGameProperties.Instance.AppFlyerDevKey(), "AppsFlyerTrackerCallbacks");
	        }
	        else
	        {
	            Destroy(gameObject);
	        }
	    }
	}
}
