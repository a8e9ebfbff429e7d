/*
 * Makes its object's material pulse between 40% and 80% opacity, changing alpha by 1 per second.
 */
using UnityEngine;

public class CircleHighlight : MonoBehaviour
{
    Material myMat;

    float MinAlpha = 0.4f;
    float MaxAlpha = 0.8f;

    float FlashingSpeed = 1.0f;

    float currentAlpha = 1.0f;
    /// <summary>
    /// Starts at full alpha moving down, so the first fall runs from 1 to 0.4 before bouncing.
    /// </summary>
    float currentSign = -1.0f;

    void Awake()
    {
        myMat = renderer.material;
    }

    void Update()
    {
        currentAlpha += (currentSign * Time.deltaTime * FlashingSpeed);

        if (currentSign > 0.0f && currentAlpha > MaxAlpha)
        {
            currentAlpha = MaxAlpha;
            currentSign = -currentSign;
        }
        else if (currentSign < 0.0f && currentAlpha < MinAlpha)
        {
            currentAlpha = MinAlpha;
            currentSign = -currentSign;
        }

        Color newColor = myMat.color;
        newColor.a = currentAlpha;
        myMat.color = newColor;
    }
}
