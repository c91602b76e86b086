/*
 * Picks the canvas scaler's match mode once at start from the screen's height-to-width ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuCanvasScaler : MonoBehaviour
{
    private CanvasScaler canvasScaler;

    void Start()
    {
        canvasScaler = GetComponent<CanvasScaler>();
        float ratio = 9f / 16f;
        float currentRatio = (float)Screen.height / Screen.width;
        // A 2400x1080 screen gives 0.45, below 0.5625, so width is matched; 1920x1080 equals the
        // ratio and matches height.
        if (currentRatio < ratio)
        {
            canvasScaler.matchWidthOrHeight = 0f;
        }
        else
        {
            canvasScaler.matchWidthOrHeight = 1f;
        }
    }
}
