/*
 * Animates a pooled "+score" label: it rises by riseAmount and fades out over the given duration,
 * with a quick size pop at the start. When done, it restores the font size, returns itself to the
 * manager's ScoreTexts pool and deactivates.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ScoreText : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text;

    public void Rise(int score, float riseAmount, float duration)
    {
        text.text = "+" + score;
        StartCoroutine(ScoreRoutine(riseAmount, duration));
    }

    private IEnumerator ScoreRoutine(float riseAmount, float duration)
    {
        float startTime = Time.time;
        float percent = 0;

        Vector3 startPos = transform.position;
        Vector3 endPos = startPos + new Vector3(0, riseAmount);

        Color startColor = text.color;
        Color endColor = new Color(startColor.r, startColor.g, startColor.b, 0);

        float startFontSize = text.fontSize;
        float endFontSize = 100;
        
        while (percent < 1)
        {
            // Can go past 1 on the last frame; Vector3.Lerp and Color.Lerp clamp it.
            percent = (Time.time - startTime) / duration;

            // For the first 15% the size grows from its start to 130, then it shrinks to 100 by
            // 25% and stays there.
            if (percent < 0.15f)
            {
                text.fontSize = Mathf.Lerp(startFontSize, endFontSize * 1.3f, percent / 0.15f);
            }
            else if(percent < 0.25f)
            {
                text.fontSize = Mathf.Lerp(endFontSize * 1.3f, endFontSize, (percent - 0.15f) / 0.1f);
            }
            transform.position = Vector3.Lerp(startPos, endPos, percent);

            text.color = Color.Lerp(startColor, endColor, percent);
            yield return null;
        }

        text.fontSize = startFontSize;
        
        Singleton<DDGameManager>.Instance.ScoreTexts.Add(this);
        gameObject.SetActive(false);
    }
}
