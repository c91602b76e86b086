/*
 * Exposes the menu's flag sprites through a static instance set in Awake.
 */
using UnityEngine;

public class MenuAssetHolder : MonoBehaviour
{
    public static MenuAssetHolder i;

    public Sprite flagOpenedSprite;

    public Sprite flagClosedSprite;

    void Awake()
    {
        i = this;
    }
    
    void Update()
    {
        
    }

}
