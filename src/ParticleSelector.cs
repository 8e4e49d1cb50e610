/*
 * Draws an immediate-mode button for each spline particle system; pressing one deactivates and
 * clears all of them, then activates only the chosen one.
 */
using UnityEngine;

public class ParticleSelector : MonoBehaviour
{
    public GameObject []splineParticleSystems;
    private Vector2 scrollPosition;

    void OnGUI()
    {
        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        foreach (GameObject chosen in splineParticleSystems)
        {
            if (GUILayout.Button(chosen.name))
            {
                foreach (GameObject system in splineParticleSystems)
                {
                    system.SetActive(false);
                    // Clear removes live particles, so a system that is switched on again starts
                    // empty.
                    system.GetComponent<ParticleSystem>().Clear();
                }
                chosen.SetActive(true);
            }
        }
        GUILayout.EndScrollView();
    }
}
