using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    public class ResolutionManager : MonoBehaviour
    {
        static ResolutionManager _instance;
        bool _resolutionSet = false;
        Vector2 _referenceResolution = new Vector2(337.5f, 600);
        /// <summary>
        /// singleton reference
        /// </summary>
        public static ResolutionManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(ResolutionManager)) as ResolutionManager;

                    if (_instance == null)
                    {
                        _instance = new GameObject("ResolutionManager").AddComponent<ResolutionManager>();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// is the resolution set
        /// </summary>
        public bool ResolutionSet
        {
            get { return _resolutionSet; }
        }

        /// <summary>
        /// The vector 2 for the high resolution (1920 x 1080)
        /// </summary>
        /// <value>The high resolution.</value>
        public Vector2 HighResolution
        {
            get { return new Vector2(1920, 1080); }
        }

        /// <summary>
        /// The vector 2 for the medium resolution (1280 x 720)
        /// </summary>
        /// <value>The medium resolution.</value>
        public Vector2 MediumResolution
        {
            get { return new Vector2(1280, 720); }
        }
        /// <summary>
        /// The vector 2 for the low resolution (1024 x 576)
        /// </summary>
        /// <value>The low resolution.</value>
        public Vector2 LowResolution
        {
            get { return new Vector2(1024, 576); }
        }

        /// <summary>
        /// The vector 2 for the "fixed" vertical-aspect or horizontal-aspect, inside boxed or letterboxed devices (337.5 x 600)
        /// </summary>
        public Vector2 ReferenceResolution
        {
            get { return _referenceResolution; }
        }

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        void Update()
        {
            if (!_resolutionSet)
            {
                //wait until we have a mainCamera and it's active
                if (Camera.main == null || (Camera.main != null && !Camera.main.gameObject.activeInHierarchy))
                    return;
                AndroidSetResolution();
                _resolutionSet = true;
            }
        }

        void AndroidSetResolution()
        {
            Vector2 dynamicResolution;
            if (SystemInfo.systemMemorySize <= 2048)
            {// if user does not have enough ram
                dynamicResolution = LowResolution;
            }
            else if (SystemInfo.systemMemorySize <= 3072)
            {// if user has 3 gb ram
                dynamicResolution = MediumResolution;
            }
            else
            {//if users have 4 gb/more ram
                dynamicResolution = HighResolution;
            }

            //NOTE: Never simply set a resolution to something below current one; if device resolution is higher, buffer + pixelated UI
            //  Better lower Screen.dpi and less than ideal rendering, but looks consistent across devices
            float heightRatio = (float)Screen.height / (float)Screen.width;
            int targetWidth = Mathf.RoundToInt(dynamicResolution.y);
            int targetHeight = Mathf.RoundToInt(heightRatio * dynamicResolution.y);
            if (targetWidth < Screen.width && targetHeight < Screen.height)
            {
                Screen.SetResolution(targetWidth, targetHeight, true);
            }
        }

        public float WidthHeightRatio()
        {
            float ScreenWidth = Screen.width;
            float ScreenHeight = Screen.height;
            return ScreenWidth / ScreenHeight;
        }

        /// <summary>
        /// Reference = 337.5/600; Device = width/height; 337.5/600 / (width/height)
        /// </summary>
        public float RatioFactor()
        {
            return _referenceResolution.x / _referenceResolution.y / WidthHeightRatio();
        }

        public bool LongerThanReference()
        {
            float currScreenRatio = Instance.WidthHeightRatio();
            if (currScreenRatio <= 0.500)
            {//device is at least 9:18
                return true;
            }
            return false;
        }

        /// <summary>
        /// 1=vertical, 0=horizontal
        /// </summary>
        /// <returns></returns>
        public float GetWidthToHeightMatch(float referenceAspect)
        {
            float deviceAspect = (float)Screen.height / (float)Screen.width;
            if (deviceAspect <= referenceAspect)
                return 1f;
            return 0f;
        }

        bool DeviceHasUnsafeArea()
        {
            return false;
        }

        public bool AppNeedsVerticalBars()
        {
            if (DeviceHasUnsafeArea())
            {
                return true;
            }
            else if (ExclusiveConstants.SINGLE_GAME_PLATFORM && MiniGameProperties.Instance.UseVerticalBars() && LongerThanReference())
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// mostly for the MiniGameHomeScene in TALNETRO, but still used in other places.
        /// this method returns a float value to represent the percentage of canvas that is the black border on either side - height wise
        /// use vertical border on billboard ad views for talnetro and on this home scene
        /// note: padding values are built into the vertical border images
        /// </summary>
        /// <returns></returns>
        public float GetBorderHeightForDevice(RectTransform canvasRect, Vector2 referenceRes)
        {
            float borderHeight = 0;
            if (canvasRect != null && AppNeedsVerticalBars())
            {
                if (MiniGameProperties.Instance.UseVerticalBars())
                {
                    borderHeight = Mathf.Abs((canvasRect.sizeDelta.y - referenceRes.y) / 2);
                }
                else if (DeviceHasUnsafeArea())
                {//.049 calculated pixels vertical w iPhone X Black Bars on GalaxyS8K
                    borderHeight = canvasRect.sizeDelta.y * Constants.IPHONEX_UNSAFE_SCREEN_AREA;//184.0071
                }
            }
            return borderHeight;
        }

        public bool WillEditScreenMatchMode()
        {
            float refAspect = _referenceResolution.y / _referenceResolution.x;
            if (AppNeedsVerticalBars() && GetWidthToHeightMatch(refAspect) == 0f)
                return true;
            return false;
        }
    }
}
