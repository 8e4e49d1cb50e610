using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    /// <summary>
    /// A UI representation for level experience point bar
    /// </summary>
    public class LevelSlider : MonoBehaviour
    {
        /// <summary>
        /// A delegate that triggers when player level up
        /// </summary>
        /// <param name="isLevelup">True if player is at level up state false if player not level up</param>
        public delegate void OnLevelUp(bool isLevelup);
        /// <summary>
        /// An event for player level up state
        /// </summary>
        public static event OnLevelUp onLevelUp;
        /// <summary>
        /// Key used to decrypt the player's profile values
        /// </summary>
        private const string PLAYER_PROFILE_KEY = Constants.ENCRYPTION_PASSWORD_KEY;
        /// <summary>
        /// IV used to decrypt the player's profile values
        /// </summary>
        private const string PLAYER_PROFILE_IV = Constants.ENCRYPTION_SALT_VALUE;
        private const float SPEED = 20f;
        /// <summary>
        /// A reference to a flag if UI showing update old level 
        /// </summary>
        public bool isUpdateOldExp;
        /// <summary>
        /// A reference to the base slider which is top bar
        /// </summary>
        public Slider baseSlider;
        /// <summary>
        /// A reference to the background slider which is principle bar
        /// </summary>
        public Slider bgSlider;
        /// <summary>
        /// A reference to the particle name 
        /// </summary>
        public string particleName;
        /// <summary>
        /// A reference to the particle object
        /// </summary>
        public ParticleSystem particle;
        /// <summary>
        /// A text for displaying level number and level name
        /// </summary>
        public Text levelText;
        /// <summary>
        /// A image for displaying next level rewarded booster
        /// </summary>
        public Image boosterImage;
        /// <summary>
        /// A sprite for booster super
        /// </summary>
        public Sprite boosterSuper;
        /// <summary>
        /// A sprite for booster mega
        /// </summary>
        public Sprite boosterMega;
        /// <summary>
        /// A sprite for booster epic
        /// </summary>
        public Sprite boosterEpic;
        /// <summary>
        /// A reference to handle sliding top experience bar
        /// </summary>
        private float _oldExperience;
        /// <summary>
        /// A reference to handle sliding bottom experience bar
        /// </summary>
        private float _currentExperience;
        /// <summary>
        /// A reference to keep player's level
        /// </summary>
        private long _oldLevel;
        /// <summary>
        /// A reference to animate the experience bar
        /// </summary>
        private bool _startAnimate;
        /// <summary>
        /// A reference to initialize this scene only one time at start up
        /// </summary>
        private bool _isInit;
        private void OnEnable()
        {
            if(particle==null){
                GameObject particleObj = GameObject.Find(particleName);
                if(particleObj!=null){
                    particle = particleObj.GetComponent<ParticleSystem>();
                }
            }
            if(particle!=null){
                particle.Stop();
                if(!isUpdateOldExp){
                    particle.gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Init all references first time when panel start
        /// </summary>
        private void Awake()
        {
            _startAnimate = false;
            _oldLevel = 0;
            _oldExperience = 0f;
            _currentExperience = 0f;
        }
        /// <summary>
        /// Handle the animation of bar
        /// </summary>
        private void Update()
        {
            if (_startAnimate)
            {
                baseSlider.value = _currentExperience;
                bgSlider.value = _currentExperience;
                _oldExperience = _currentExperience;
                _startAnimate = false;
                if(particle!=null){
                    AudioManager.Play("Audio/SFX/Shell/LevelSlider", SoundType.SFX, 0.5f, usePool: false);
                    particle.gameObject.SetActive(true);
                    particle.Play(true);
                    StartCoroutine(WaitForParticle());
                }
            }
        }

        private IEnumerator WaitForParticle()
        {
            while (particle.IsAlive())
            {
                yield return new WaitForEndOfFrame();
            }
            particle.Stop();
            if(!isUpdateOldExp){
                particle.gameObject.SetActive(false);
            }
            DisableLevel();
        }
        /// <summary>
        /// Set the level name and report whether the player leveled up
        /// </summary>
        private void DisableLevel()
        {
            levelText.text = PlayerProfile.LevelName;
            long number = Encryption.DecryptLong(PLAYER_PROFILE_KEY, PLAYER_PROFILE_IV, PlayerProfile.Level.Number);
            if (_oldLevel < number)
            {
                _oldLevel = number;
                if(!isUpdateOldExp && onLevelUp!=null){
                    onLevelUp(true);
                }
            }
            else
            {
                _oldLevel = number;
                if(!isUpdateOldExp && onLevelUp!=null){
                    onLevelUp(false);
                }
            }
        }
        /// <summary>
        /// A function to initialize the scene
        /// </summary>
        public void Init()
        {
            float percent = PlayerProfile.GetXpPercent();
            if(percent > 0f){
                _currentExperience = percent;
                baseSlider.value = _currentExperience;
                bgSlider.value = _currentExperience;
                _oldExperience = _currentExperience;
                levelText.text = PlayerProfile.LevelName;
                long number = Encryption.DecryptLong(PLAYER_PROFILE_KEY, PLAYER_PROFILE_IV, PlayerProfile.Level.Number);
                if(!_isInit){
                    _isInit=true;
                    _oldLevel = number;
                }
                if(boosterImage!=null){
                    long nextLvlNumber = (long)Mathf.Min(number + 1f, 9.223372E+18f);
                    switch(BoosterManager.Instance.GetBoosterForNextLevel(nextLvlNumber)){
                        case BoosterType.SUPER: boosterImage.sprite = boosterSuper;break;
                        case BoosterType.MEGA: boosterImage.sprite = boosterMega;break;
                        case BoosterType.EPIC: boosterImage.sprite = boosterEpic;break;
                    }
                    boosterImage.SetNativeSize();
                }
            }
        }
        /// <summary>
        /// A function to call to animate the UI experience point bar
        /// </summary>
        /// <param name="isShowAnimation">True if show animation to slide bar false if don't show animation</param>
        public void UpdateLevelBar(bool isShowAnimation = true)
        {
            _startAnimate = false;
            _currentExperience = PlayerProfile.GetXpPercent();
            if (_currentExperience > 0f)
            {
                if (_oldExperience < _currentExperience)
                {
                    if (isShowAnimation)
                    {
                        levelText.text = PlayerProfile.LevelName;
                        baseSlider.value = _oldExperience;
                        bgSlider.value = _currentExperience;
                        _startAnimate = true;
                    }
                    else
                    {
                        ResetSlider();
                    }
                }
                else
                {
                    long number = Encryption.DecryptLong(PLAYER_PROFILE_KEY, PLAYER_PROFILE_IV, PlayerProfile.Level.Number);
                    if (_oldLevel < number)
                    {
                        levelText.text = PlayerProfile.LevelName;
                        baseSlider.value = _oldExperience;
                        bgSlider.value = _currentExperience;
                        _startAnimate = true;
                    }
                    else
                    {
                        ResetSlider();
                    }
                }
            }
            else
            {
                ResetSlider();
            }
        }
        /// <summary>
        /// A function to reset the experience point bar
        /// </summary>
        private void ResetSlider()
        {
            baseSlider.value = _currentExperience;
            bgSlider.value = _currentExperience;
            _oldExperience = _currentExperience;
            levelText.text = PlayerProfile.LevelName;
            _oldLevel =Encryption.DecryptLong(PLAYER_PROFILE_KEY, PLAYER_PROFILE_IV, PlayerProfile.Level.Number);
            if(isUpdateOldExp && onLevelUp !=null){
                onLevelUp(false);
            }
        }
    }
}
