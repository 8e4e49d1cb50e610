/*
 * Switches a pooled particle effect on and off. A played effect deactivates its GameObject by
 * itself once none of its particle systems is alive, so callers can wait on activeSelf and pools
 * can pick inactive ones.
 */
using UnityEngine;

namespace TALNETRO
{
    public class AutoActiveParticle : MonoBehaviour
    {
        private ParticleSystem[] _particles;

        private ParticleSystem[] Particles
        {
            get
            {
                if (_particles == null)
                {
                    _particles = GetComponentsInChildren<ParticleSystem>(true);
                }
                return _particles;
            }
        }

        public void ToggleParticle(bool isOn)
        {
            if (!isOn)
            {
                CleanupParticle();
                return;
            }

            gameObject.SetActive(true);
            for (int i = 0; i < Particles.Length; i++)
            {
                Particles[i].Play();
            }
        }

        public void CleanupParticle()
        {
            for (int i = 0; i < Particles.Length; i++)
            {
                Particles[i].Stop();
                Particles[i].Clear();
            }
            gameObject.SetActive(false);
        }

        private void Update()
        {
            for (int i = 0; i < Particles.Length; i++)
            {
                if (Particles[i].IsAlive())
                {
                    return;
                }
            }
            gameObject.SetActive(false);
        }
    }
}
