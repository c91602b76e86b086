/*
 * Runs once at Start to fit the tilemap background to the screen, then grows the scroll view
 * content until the map can be scrolled fully. ResizeSpriteToScreen must run first, because it
 * rescales and moves the parent and picks the scroll axis, and the loops measure positions after
 * that.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundResizer : MonoBehaviour
{
    public static BackgroundResizer i;

    GameObject parent;

    GameObject scrollViewContent;

    ScrollRect scrollRect;

    public Transform scrollObject;
    public Transform mapReferenceObject;

    public GameObject grid;

    private void Awake()
    {
        i = this;
    }

    void Start()
    {
        parent = transform.parent.gameObject;
        scrollViewContent = GameObject.FindGameObjectWithTag("ScrollViewContent");
        scrollRect = GameObject.FindGameObjectWithTag("ScrollRect").gameObject.GetComponent<ScrollRect>();

        // Passing 1 for both fit factors leaves the computed scale undivided.
        SpriteFunctions.ResizeSpriteToScreen(gameObject, Camera.main, 1, 1, parent, scrollRect);

        RectTransform rect = scrollViewContent.GetComponent<RectTransform>();

        mapReferenceObject = GameObject.Find("MapReferenceObject").gameObject.transform;
        scrollObject = GameObject.FindGameObjectWithTag("ScrollReferenceObject").gameObject.transform;

        // Each pass lowers the content's bottom edge by one unit. The loop ends only when
        // scrollObject stops sitting above mapReferenceObject, so it relies on scrollObject moving
        // with the content.
        while (scrollObject.position.y > mapReferenceObject.transform.position.y)
        {
            rect.offsetMin = new Vector2(rect.offsetMin.x, rect.offsetMin.y - 1);
        }

        // The right edge grows the same way until scrollObject reaches mapReferenceObject's x.
        while (scrollObject.position.x < mapReferenceObject.transform.position.x)
        {
            rect.offsetMax = new Vector2(rect.offsetMax.x + 1, rect.offsetMax.y);
        }
    }
}
