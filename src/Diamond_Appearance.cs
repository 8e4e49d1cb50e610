/*
 * Destroys its object at Start unless a random draw falls within appearanceChance percent.
 */
using UnityEngine;

public class Diamond_Appearance : MonoBehaviour
{
    [Header(" Probabilty Appearance ")]
    [Range(0, 100)] public int appearanceChance;

    void Start()
    {
        // Draws 1–100 inclusive, so a chance of 30 keeps the object on draws 1–30.
        int randomPercent = Random.Range(1, 101);
        if (randomPercent <= appearanceChance)
        {
            // do nothing
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
    }
}
