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
        foreach (GameObject GO in splineParticleSystems)
        {
            if (GUILayout.Button(GO.name))
            {
                foreach (GameObject GO2 in splineParticleSystems)
                {
                    GO2.SetActive(false);
                    // Clear removes live particles, so a system that is switched on again starts
                    // empty.
                    GO2.GetComponent<ParticleSystem>().Clear();
                }
                GO.SetActive(true);
            }
        }
        GUILayout.EndScrollView();
    }
}
