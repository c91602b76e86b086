// The start (example/): the host's part that Unity's player and editor play for the game in src/. See README.md.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers the start builds its scenes and prefabs with, in place of the editor: plain objects,
/// UI rectangles, texts and buttons with the persistent calls a scene saves.
/// </summary>
public static class Build
{
    public static GameObject Node(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    public static GameObject Sprite(string name, Transform parent, Sprite sprite, float x = 0, float y = 0, bool active = true)
    {
        GameObject go = Node(name, parent, x, y, active);
        go.AddComponent<SpriteRenderer>().sprite = sprite;
        return go;
    }

    /// <summary>A UI rectangle anchored at one point of its parent, sized in canvas units.</summary>
    public static GameObject Ui(string name, Transform parent, Vector2 anchor, float x, float y, float width = 100, float height = 100, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        var rect = (RectTransform)go.transform;
        rect.SetParent(parent, false);
        rect.anchorMin = anchor;
        rect.anchorMax = anchor;
        rect.anchoredPosition = new Vector2(x, y);
        rect.sizeDelta = new Vector2(width, height);
        go.SetActive(active);
        return go;
    }

    /// <summary>A UI rectangle that fills its parent; with an Image it stands in front of what comes before it.</summary>
    public static GameObject Panel(string name, Transform parent, bool active = true, bool image = true)
    {
        GameObject go = Ui(name, parent, Vector2.zero, 0, 0, 0, 0, active);
        var rect = (RectTransform)go.transform;
        rect.anchorMax = Vector2.one;
        if (image)
            go.AddComponent<Image>().sprite = Placeholder(name);
        return go;
    }

    public static TextMeshProUGUI Text(string name, Transform parent, float x = 0, float y = 0, string text = "")
    {
        GameObject go = Ui(name, parent, new Vector2(0.5f, 0.5f), x, y, 300, 60);
        TextMeshProUGUI tmp = go.AddComponent<TextMeshProUGUI>();
        tmp.text = text;
        return tmp;
    }

    /// <summary>A button with an Image and, in order, the persistent calls: a target, a method and an optional argument each.</summary>
    public static GameObject Button(string name, Transform parent, Vector2 anchor, float x, float y, params object[] calls)
    {
        GameObject go = Ui(name, parent, anchor, x, y, 80, 80);
        go.AddComponent<Image>().sprite = Placeholder(name);
        Button button = go.AddComponent<Button>();
        for (int i = 0; i < calls.Length; i += 3)
            button.onClick.AddPersistentListener((Object)calls[i], (string)calls[i + 1], calls[i + 2]);
        return go;
    }

    /// <summary>A button on its parent's centre.</summary>
    public static GameObject Button(string name, Transform parent, float x, float y, params object[] calls)
    {
        return Button(name, parent, new Vector2(0.5f, 0.5f), x, y, calls);
    }

    static readonly System.Collections.Generic.Dictionary<string, Sprite> sprites = new System.Collections.Generic.Dictionary<string, Sprite>();

    /// <summary>The blank placeholder sprite of that name, one per name.</summary>
    public static Sprite Placeholder(string name, float width = 1, float height = 1)
    {
        if (!sprites.TryGetValue(name, out Sprite sprite))
            sprites[name] = sprite = global::UnityEngine.Sprite.Create(name, width, height);
        return sprite;
    }

    public static AnimationEvent Event(float time, string functionName) => new AnimationEvent { time = time, functionName = functionName };

    public static Animator Animator(GameObject go, string name, AnimatorUpdateMode mode, params AnimationClip[] clips)
    {
        Animator animator = go.AddComponent<Animator>();
        animator.updateMode = mode;
        animator.runtimeAnimatorController = RuntimeAnimatorController.Create(name, clips);
        return animator;
    }

    /// <summary>A clip that moves the object's scale from one value to another over its length.</summary>
    public static AnimationClip ScaleClip(string name, float length, float from, float to)
    {
        AnimationClip clip = AnimationClip.Create(name, length);
        foreach (string axis in new[] { "x", "y", "z" })
            clip.SetCurve("", typeof(Transform), "m_LocalScale." + axis, AnimationCurve.Linear(0, from, length, to));
        return clip;
    }

    /// <summary>Takes a finished hierarchy out of play, as Unity keeps a prefab.</summary>
    public static GameObject Prefab(GameObject root)
    {
        PlayerLoop.KeepAsAsset(root);
        return root;
    }
}
