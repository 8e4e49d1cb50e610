/*
 * Controls a loading overlay made of a backdrop Image, a trail Animator and a ProgressLoader
 * child. References left unset are looked up on the object or its children. ShowLoader activates
 * the overlay with an optional backdrop and progress bar and records that state. HideLoader turns
 * everything off. ShowBlack and HideBlack switch the backdrop to opaque black and back to the
 * stored alpha, and restore the loader state if loading is still active.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    public class Loading : MonoBehaviour {
        public ProgressLoader progressLoader;
        public Animator loadingTrail;
        public Image backOverlay;
        private bool _isLoading;
        private bool _oldBackDrop;
        /// <summary>
        /// HideBlack restores this alpha. Awake replaces it with the Image's own alpha only when it
        /// has to look up the Image itself.
        /// </summary>
        private float _startAlpha = 0.65f;
        private void Awake(){
            if(backOverlay==null){
                backOverlay = this.GetComponent<Image>();
                _startAlpha = backOverlay.color.a;
            }
            if(loadingTrail==null){
                loadingTrail = this.GetComponentInChildren<Animator>();
            }
            if(progressLoader == null){
                // Passing true includes inactive children. Indexing [0] requires at least one
                // ProgressLoader below this object.
                progressLoader = this.GetComponentsInChildren<ProgressLoader>(true)[0];
                progressLoader.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Repeats Awake's lookups without reading _startAlpha, then hides the overlay.
        /// </summary>
        public void Init(){
            if(backOverlay==null){
                backOverlay = this.GetComponent<Image>();
            }
            if(loadingTrail==null){
                loadingTrail = this.GetComponentInChildren<Animator>();
            }
            if(progressLoader == null){
                progressLoader = this.GetComponentsInChildren<ProgressLoader>(true)[0];
                progressLoader.gameObject.SetActive(false);
            }
            this.gameObject.SetActive(false);
        }

        public void ShowLoader(bool withBackdrop = true, bool withProgress = false){
            _isLoading = true;
            _oldBackDrop = withBackdrop;
            this.gameObject.SetActive(true);
            if(backOverlay!=null){
                if(withBackdrop){
                    backOverlay.enabled = true;
                }else{
                    backOverlay.enabled = false;
                }
            }
            if(withProgress){
                progressLoader.gameObject.SetActive(true);
            }else{
                progressLoader.gameObject.SetActive(false);
            }
            if(loadingTrail!=null){
                loadingTrail.Play("Idle");
            }
        }

        public bool IsProgressShow(){
            return progressLoader.gameObject.activeSelf;
        }

        /// <summary>
        /// Shows the bar if it is hidden, passes on the value, and hides the bar again once percent
        /// reaches 1 or more.
        /// </summary>
        public void UpdateProgress(float percent){
            if(!(progressLoader.gameObject.activeSelf)){
                progressLoader.gameObject.SetActive(true);
            }
            if(progressLoader.gameObject.activeSelf){
                progressLoader.UpdateProgress(percent);
                if(percent>=1f){
                    progressLoader.gameObject.SetActive(false);
                }
            }
        }

        public void HideLoader(){
            this.gameObject.SetActive(false);
            progressLoader.gameObject.SetActive(false);
            _isLoading = false;
        }
        public void ShowBlack(){
            this.gameObject.SetActive(true);
            backOverlay.color = Color.black;
            backOverlay.enabled = true;
            loadingTrail.gameObject.SetActive(false);
        }
        /// <summary>
        /// If a load is still active, the backdrop's enabled state from ShowLoader is restored.
        /// Otherwise the whole overlay is hidden.
        /// </summary>
        public void HideBlack(){
            Color c = Color.black;
            c.a = _startAlpha;
            backOverlay.color = c;
            if(_isLoading){
                if(_oldBackDrop){
                    backOverlay.enabled = true;
                }else{
                    backOverlay.enabled = false;
                }
            }else{
                backOverlay.enabled = false;
                this.gameObject.SetActive(false);
            }
            progressLoader.gameObject.SetActive(false);
            loadingTrail.gameObject.SetActive(true);
        }
    }
}
