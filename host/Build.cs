using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>What the scene files would hold: objects, their components and fields, and the buttons' wiring.</summary>
static partial class Scenes
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>A UI object (its transform is a RectTransform) under parent, 600 units wide.</summary>
    static GameObject Obj(string name, Transform parent = null, bool active = true, float width = 600)
    {
        var go = new GameObject(name, typeof(RectTransform));
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, 100);
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    /// <summary>Sets a field, private ones too, as the scene file would.</summary>
    static T Set<T>(T target, string field, object value)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, Fields | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return target; }
        }
        throw new System.MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>A Text with UIArabic, showing english or arabic by the language.</summary>
    static Text Label(string name, Transform parent, string english = "", string arabic = "", bool active = true, float width = 600)
    {
        var go = Obj(name, parent, active, width);
        var text = go.AddComponent<Text>();
        text.text = english;
        var ui = go.AddComponent<UIArabic>();
        ui.englishText = english;
        ui.arabicText = arabic;
        ui.ChangeTextAtStart = english != "" || arabic != "";
        return text;
    }

    static Button Btn(string name, Transform parent, UnityAction onClick = null, bool active = true)
    {
        var go = Obj(name, parent, active);
        var b = go.AddComponent<Button>();
        b.image = go.AddComponent<Image>();
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    static Image Img(string name, Transform parent, bool active = true)
    {
        return Obj(name, parent, active).AddComponent<Image>();
    }

    static Toggle Tgl(string name, Transform parent, bool isOn)
    {
        var t = Obj(name, parent).AddComponent<Toggle>();
        t.isOn = isOn;
        return t;
    }

    static Sprite Picture(string name)
    {
        var t = new Texture2D(1, 1);
        t.name = name;
        return Sprite.Create(t, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
    }
}
