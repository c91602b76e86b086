/*
 * Scales a tilemap's parent so the map covers the orthographic camera's whole view, and turns on
 * scrolling only along the axis that overflows. It then pins the parent's top-left to the screen's
 * top-left and records the parent in BackgroundResizer.i.grid. The camera must be orthographic,
 * because the view size comes from orthographicSize.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public static class SpriteFunctions
{
    public static void ResizeSpriteToScreen(GameObject theSprite, Camera theCamera, int fitToScreenWidth, int fitToScreenHeight, GameObject parent, ScrollRect scrollView)
    {
        TilemapRenderer sr = theSprite.GetComponent<TilemapRenderer>();

        // An object without a TilemapRenderer is left untouched, and grid is not set.
        if (sr == null)
        {
            return;
        }

        theSprite.transform.localScale = Vector3.one;

        float width = sr.bounds.size.x;
        float height = sr.bounds.size.y;

        // View height is twice orthographicSize, and width follows from the screen's aspect ratio.
        float worldHeight = theCamera.orthographicSize * 2.0f;
        float worldWidth = worldHeight / Screen.height * Screen.width;

        // Takes the larger fit ratio so both sides cover the view. For a 20x10 view and a 10x10
        // map, the ratios are 2 and 1, so scale 2 gives a 20x20 map and only vertical scrolling is
        // enabled.
        if (worldWidth / width > worldHeight / height)
        {
            parent.transform.localScale = new Vector3((worldWidth / width) / fitToScreenWidth, parent.transform.localScale.y, parent.transform.localScale.z);
            parent.transform.localScale = new Vector3(parent.transform.localScale.x, (worldWidth / width) / fitToScreenHeight, parent.transform.localScale.z);
            scrollView.horizontal = false;
            scrollView.vertical = true;
        }
        else
        {
            parent.transform.localScale = new Vector3((worldHeight / height) / fitToScreenWidth, parent.transform.localScale.y, parent.transform.localScale.z);
            parent.transform.localScale = new Vector3(parent.transform.localScale.x, (worldHeight / height) / fitToScreenHeight, parent.transform.localScale.z);
            scrollView.horizontal = true;
            scrollView.vertical = false;
        }

        // Viewport (0,1) is the camera's top-left corner.
        parent.transform.position = theCamera.ViewportToWorldPoint(new Vector3(0, 1, 0));

        parent.transform.position = new Vector3(parent.transform.position.x, parent.transform.position.y, parent.transform.position.y);
        // After world z is set to y, local z is zeroed, so the final z comes from the local write.
        parent.transform.localPosition = new Vector3(parent.transform.localPosition.x, parent.transform.localPosition.y, 0);
        BackgroundResizer.i.grid = parent;
    }
}
