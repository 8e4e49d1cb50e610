/*
 * Decides at startup whether Crashlytics should be initialized and, if so, asks the native layer
 * to set it up; the object persists across scene loads.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace TALNETRO
{
  public class FabricManager : MonoBehaviour
  {
    public static FabricManager Instance
    {
      get
      { 
        if(instance == null)
        {
          instance = FindObjectOfType(typeof(FabricManager)) as FabricManager;
          if(instance == null)
          {
             instance = new GameObject("FabricManager").AddComponent<FabricManager>();
          }
        }
        return instance;
      }
    }

    void Awake()
    {
      DontDestroyOnLoad(gameObject);
    }

    static FabricManager instance;
    bool _useCrashlytics;

    void Start()
    {
      // When the shared mini-game properties are not loaded yet, the same MiniGameData resource is
      // deserialized directly so the setting still applies.
      if(MiniGameProperties.Instance.DataLoaded)
      {
        if(MiniGameProperties.Instance.UseCrashlytics())
          _useCrashlytics = true;
      }
      else
      {
        TextAsset bindData = Resources.Load<TextAsset>("MiniGameData");
        if(bindData != null)
        {
          MiniGameData data = JsonConvert.DeserializeObject<MiniGameData>(bindData.text);
          if(!string.IsNullOrEmpty(data.ToString()))
          {
            if(data.useCrashlytics)
              _useCrashlytics = true;
          }
        }
      }

      if(_useCrashlytics)
      {
        // Runs only from Start, so the native setup is requested at most once per instance.
        NativeManager.Instance.InitializeCrashlytics(false);
      }
    }

    public void StartUser()
    {
    }
  }
}
