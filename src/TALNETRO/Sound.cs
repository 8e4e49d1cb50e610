/*
 * Wraps an AudioSource with its sound category, a volume multiplier, a pause flag and a
 * done-playing callback, and sets the source's volume from the AudioManager levels for that
 * category.
 */
using UnityEngine;

namespace TALNETRO
{
    public class Sound
    {
		public OnDonePlaying onDonePlaying;
		public AudioSource audioSource;
        public SoundType soundType;
        public float volumeModifier;
		public bool isPause;

        /// <summary>
        /// Private, so a Sound can only be made with the constructor that sets its source and
        /// category.
        /// </summary>
        private Sound()
        {

        }

		public Sound(AudioSource audioSource, SoundType soundType, float volumeModifier = 1.0f, OnDonePlaying onDonePlaying = null)
        {
            this.onDonePlaying = onDonePlaying;
			this.audioSource = audioSource;
            this.soundType = soundType;
            this.volumeModifier = volumeModifier;
			isPause = false;

            // Sets the volume at once so a new sound starts at the current level.
            UpdateVolume();
        }

		/// <summary>
		/// Volume is master times category level times modifier, e.g. 1 × 0.5 × 0.8 = 0.4; it must
		/// be called again when those levels change, and an unknown category or null source leaves
		/// it as it is.
		/// </summary>
		public void UpdateVolume()
        {
			if(audioSource != null)
            {
                switch (soundType)
                {
                    case SoundType.MUSIC:
						audioSource.volume = AudioManager.MasterVolume * AudioManager.MusicVolume * volumeModifier;
                        break;

                    case SoundType.SFX:
						audioSource.volume = AudioManager.MasterVolume * AudioManager.SoundEffectsVolume * volumeModifier;
                        break;

                    case SoundType.VO:
						audioSource.volume = AudioManager.MasterVolume * AudioManager.VoiceOverVolume * volumeModifier;
                        break;

					default:
						break;
                }
            }
        }
    }
}
