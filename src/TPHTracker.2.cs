/*
 * Counts tickets against the time passed since updates began and shows the rate per hour on a
 * TextMesh.
 */
using UnityEngine;

public class tphTracker : MonoBehaviour
{
    public TextMesh display;
    private float totalTimePassed = 0;
    private long totalTicketsTracked = 0;
    private float currentTimePassed = 0;
    public void AddTicketsToTracker(long amount)
    {
        totalTicketsTracked += amount;
        // 3600 × total ÷ seconds: 50 tickets over 600 s gives 300; with no time passed yet, the
        // division gives Infinity or NaN.
        float tph = (60f * 60f) * totalTicketsTracked / totalTimePassed;
        if (display != null)
        {
            display.text = "TPH: " + tph;
        }
        currentTimePassed = 0;
    }

    void Update()
    {
        currentTimePassed += Time.deltaTime / 1f;
        totalTimePassed += Time.deltaTime / 1f;
    }
}
