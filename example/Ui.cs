/*
 * Builders that create a named GameObject, attach it to a parent without keeping its world
 * position, add components, and return the object or the new component. Node gives UI objects a
 * RectTransform, Thing gives world objects a plain Transform at a local position, and Panel, Text,
 * Image and Button each start from Node. A null parent leaves the object at the scene root.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>Small builders for the objects a scene or prefab is made of.</summary>
public static class Ui
{
    public static GameObject Node(string name, Transform parent, params Type[] components)
    {
        GameObject g = new GameObject(name, typeof(RectTransform));
        // SetParent with false keeps the local position, rotation and scale rather than the world
        // ones.
        if (parent != null) g.transform.SetParent(parent, false);
        foreach (Type t in components) g.AddComponent(t);
        return g;
    }

    /// <summary>A world object (plain Transform) at a local position.</summary>
    public static GameObject Thing(string name, Transform parent, float x = 0, float y = 0, params Type[] components)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        // The position is set after parenting, so x and y are relative to the parent.
        g.transform.localPosition = new Vector3(x, y, 0);
        foreach (Type t in components) g.AddComponent(t);
        return g;
    }

    /// <summary>A panel that shows and hides through its Animation, as MenuBase.ShowDialog expects.</summary>
    public static GameObject Panel(string name, Transform parent, bool active = false)
    {
        // Panels are created inactive unless active is true; every panel in both scenes passes
        // true.
        GameObject g = Node(name, parent, typeof(Image), typeof(Animation));
        g.SetActive(active);
        return g;
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        Text t = Node(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent, Sprite sprite = null)
    {
        Image i = Node(name, parent).AddComponent<Image>();
        i.sprite = sprite;
        return i;
    }

    public static Button Button(string name, Transform parent, UnityAction onClick)
    {
        // The Image is added before the Button, so the button has a graphic that can receive
        // clicks.
        GameObject g = Node(name, parent, typeof(Image));
        Button b = g.AddComponent<Button>();
        b.onClick.AddListener(onClick);
        return b;
    }

    public static T Add<T>(GameObject g, Action<T> set = null) where T : Component
    {
        T c = g.AddComponent<T>();
        // set runs right after AddComponent, so on an active object the new component's Awake has
        // already run before these values are set.
        if (set != null) set(c);
        return c;
    }

    public static BoxCollider2D Box(GameObject g, float w, float h, bool trigger = false)
    {
        BoxCollider2D c = g.AddComponent<BoxCollider2D>();
        c.size = new Vector2(w, h);
        c.isTrigger = trigger;
        return c;
    }

    public static SpriteRenderer Sprite(GameObject g, Sprite sprite)
    {
        SpriteRenderer r = g.AddComponent<SpriteRenderer>();
        r.sprite = sprite;
        return r;
    }
}
