/*
 * Base behaviour for a UI entry that shows a shortened user name and downloads a profile picture
 * with WWW, falling back to a default image on an empty source, an error or a timeout.
 * CheckingLoadImage picks the URL, LoadImage releases earlier resources and starts WaitForLoading,
 * and the coroutine scales the texture into userImage and switches the visible objects through
 * ShowFBImage or ShowDefault. The _isLoading, _isLoaded and _isPause flags are shared with
 * subclasses; disabling the object mid-download marks it paused, and re-enabling restarts the
 * download from _link.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace TALNETRO
{
    public class ImageLoader : MonoBehaviour
    {
        /// <summary>
        /// Seconds a download may run, summed from frame delta times, before it is abandoned.
        /// </summary>
        private const float TIME_OUT = 3f;
        /// <summary>
        /// Default longest name shown before shortening.
        /// </summary>
        private const int MAX_CHAR = 20;

        public GameObject imageDefault;
        public GameObject loading;
        public Text userName;
        public Image userImage;

        public Sprite sprite
        {
            get { return _sprite; }
        }

        public bool IsLoaded
        {
            get { return _isLoaded; }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
        }

        protected Sprite _sprite;
        protected string _link;

        protected bool _isPause;
        protected bool _isLoaded;
        protected bool _isLoading;
        /// <summary>
        /// When false, the loading indicator stays hidden during downloads.
        /// </summary>
        protected bool _showLoader = true;
        private float _timeOut;

        private WWW _www;

        #region Unity Method

        private void Awake()
        {
            _isPause = false;
        }

        private void OnEnable()
        {
            // Deactivating the GameObject stops its coroutines, so only a download that OnDisable
            // marked as paused is restarted here from the saved _link.
            if (_isLoading && _isPause && _link != null)
            {
                _isPause = false;
                LoadImage();
            }
        }

        private void OnDisable()
        {
            if (_isLoading)
            {
                _isPause = true;
            }
        }
        #endregion

        /// <summary>
        /// Destroys the current sprite, disposes any running WWW and asks Unity to unload unused
        /// assets; LoadImage calls this before every download, so the previous picture is always
        /// dropped first.
        /// </summary>
        public void Cleanup()
        {
            if (_sprite != null)
            {
                Destroy(_sprite);
                _sprite = null;
            }

            if (_www != null)
            {
                _www.Dispose();
                _www = null;
            }

            Resources.UnloadUnusedAssets();
        }

        protected virtual void CheckingName(string myName)
        {
            CheckingName(myName, MAX_CHAR);
        }

        /// <summary>
        /// A maxChar of zero or less shows the name unchanged; a null or empty name shows "No
        /// name". Text from the first "$&amp;$" onward is cut before the length test, so
        /// "abc$&amp;$xyz" becomes "abc".
        /// </summary>
        protected void CheckingName(string myName, int maxChar)
        {
            if (maxChar > 0)
            {
                string name = myName;
                if (string.IsNullOrEmpty(name))
                {
                    userName.text = "No name";
                    return;
                }

                if (name.IndexOf("$&$") != -1)
                {
                    name = name.Substring(0, name.IndexOf("$&$"));
                }

                if (name.Length > maxChar)
                {
                    // An over-long name containing '@' shows only the part before the first '@',
                    // passed through FirstCapLetter.
                    if (name.IndexOf("@") != -1)
                    {
                        string[] data = name.Split('@');
                        userName.text = Conversion.FirstCapLetter(data[0]);
                    }
                    else if (name.IndexOf(" ") != -1)
                    {
                        string[] data = name.Split(' ');
                        if(data.Length > 1)
                        {
                            // A second word longer than one character is reduced to its uppercase
                            // initial plus a period; a one-character second word is just
                            // uppercased. Words after the second are dropped.
                            if(data[1].Length >1)
                            {
                                userName.text = Conversion.FirstCapLetter(data[0]) + " " + data[1].Substring(0,1).ToUpper() + ".";
                            }
                            else
                            {
                                userName.text = Conversion.FirstCapLetter(data[0]) + " " + data[1].ToUpper();
                            }
                        }
                        else
                        {
                            userName.text = Conversion.FirstCapLetter(data[0]);
                        }
                    }
                    else
                    {
                        // With no '@' and no space, the name is cut to its first maxChar
                        // characters.
                        userName.text = name.Substring(0, maxChar);
                    }
                }
                else
                {
                    userName.text = name;
                }
            }
            else
            {
                userName.text = myName;
            }
        }

        /// <summary>
        /// An explicit image path wins over fbId; an fbId builds a Graph API picture URL; with
        /// neither, the default image is shown and no download starts.
        /// </summary>
        protected virtual void CheckingLoadImage(string imagePath, string fbId = "")
        {
            if (!string.IsNullOrEmpty(imagePath))
            {
                _link = imagePath;
                LoadImage();
            }
            else if (!string.IsNullOrEmpty(fbId))
            {
                _link = "https://graph.facebook.com/" + fbId + "/picture?type=normal";
                LoadImage();
            }
            else
            {
                ShowDefault();
            }
        }

        protected void ShowFBImage()
        {
            loading.SetActive(false);
            _isLoading = false;
            userImage.transform.parent.gameObject.SetActive(true);
            imageDefault.SetActive(false);
        }

        /// <summary>
        /// Drops the _sprite reference without destroying the sprite.
        /// </summary>
        protected void ShowDefault()
        {
            loading.SetActive(false);
            _isLoading = false;
            imageDefault.SetActive(true);
            userImage.transform.parent.gameObject.SetActive(false);
            _sprite = null;
        }

        /// <summary>
        /// Cleanup has just set _sprite to null, so the branch below always runs; the default image
        /// stays visible under the loader while downloading.
        /// </summary>
        protected void LoadImage()
        {
            Cleanup();

            if (_sprite == null)
            {
                imageDefault.SetActive(true);
                if (_showLoader)
                    loading.SetActive(true);
                else
                    loading.SetActive(false);

                _isLoading = true;

                StartCoroutine(WaitForLoading(_link));
            }
        }

        protected void SetSprite(Sprite sprite)
        {
            // A null sprite is ignored and leaves the current display unchanged.
            if (sprite != null)
            {
                _sprite = sprite;

                float widthItem = _sprite.texture.width;
                float heightItem = _sprite.texture.height;
                float ratio;

                // Scales so the shorter side matches userImage's size on that axis and keeps the
                // aspect: a 200×400 texture in a 100×100 image gives ratio 0.5 and a 100×200 size.
                if (widthItem < heightItem)
                {
                    ratio = userImage.rectTransform.sizeDelta.x / widthItem;
                }
                else
                {
                    ratio = userImage.rectTransform.sizeDelta.y / heightItem;
                }

                widthItem = widthItem * ratio;
                heightItem = heightItem * ratio;

                userImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, widthItem);
                userImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, heightItem);

                userImage.sprite = _sprite;
                ShowFBImage();
            }
        }

        #region Coroutine
        private IEnumerator WaitForLoading(string url)
        {
            // The timer restarts for each download.
            _timeOut = 0;
            if (_www != null)
            {
                _www.Dispose();
                _www = null;
            }
            _www = new WWW(url);
            // Polls once per frame until the request finishes, the timeout is reached, or Cleanup
            // disposes it and sets _www to null.
            while (_www != null && !_www.isDone && _timeOut < TIME_OUT)
            {
                _timeOut += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            // On timeout the request is disposed and the default shown; _isLoaded stays false so a
            // later call may retry.
            if (_timeOut >= TIME_OUT)
            {
                if (_www != null)
                {
                    _www.Dispose();
                }
                _www = null;
                ShowDefault();
            }
            else
            {
                // The request is already done here, so this yield does not wait for more data.
                yield return _www;

                Texture2D texture;

                // A request that reports an error falls back to the default image.
                if (_www != null && !string.IsNullOrEmpty(_www.error))
                {
                    _www.Dispose();
                    _www = null;
                    ShowDefault();
                }
                else if (_www != null && (texture = _www.texture) != null)
                {
                    // Sprite covers the whole texture, pivots at its centre and uses 100 pixels
                    // per unit; the sizing repeats SetSprite's rule and is skipped when userImage
                    // is null.
                    _sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
                    float widthItem = texture.width;
                    float heightItem = texture.height;
                    
                    if (userImage != null)
                    {
                        float ratio;

                        if (widthItem < heightItem)
                        {
                            ratio = userImage.rectTransform.sizeDelta.x / widthItem;
                        }
                        else
                        {
                            ratio = userImage.rectTransform.sizeDelta.y / heightItem;
                        }

                        widthItem = widthItem * ratio;
                        heightItem = heightItem * ratio;

                        userImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, widthItem);
                        userImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, heightItem);

                        userImage.sprite = _sprite;
                    }
                    // _isLoaded becomes true only on this successful path.
                    _isLoaded = true;
                    _www.Dispose();
                    _www = null;
                    ShowFBImage();
                }
                else
                {
                    if (_www != null)
                    {
                        _www.Dispose();
                    }
                    _www = null;
                    ShowDefault();
                }
            }
        }
        #endregion
    }
}
