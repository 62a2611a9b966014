using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers the scene builders use to make objects, labels, dialogs and wired buttons.
/// </summary>
public static class Build
{
    /// <summary>
    /// Every button the scenes wire to a script's public method, with that method's name.
    /// </summary>
    public static readonly Dictionary<Button, KeyValuePair<Component, string>> Wired = new Dictionary<Button, KeyValuePair<Component, string>>();

    /// <summary>
    /// The argument of the click being made, handed to the wired method.
    /// </summary>
    public static string PendingArg;

    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.SetActive(active);
        return go;
    }

    public static GameObject Ui(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.SetActive(active);
        return go;
    }

    public static Text Label(string name, Transform parent, string text = "")
    {
        Text t = Ui(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Img(string name, Transform parent)
    {
        return Ui(name, parent).AddComponent<Image>();
    }

    /// <summary>
    /// A hidden dialog object with the Animator and AniEvent that showing and hiding use.
    /// </summary>
    public static GameObject DialogObj(string name, Transform parent)
    {
        GameObject go = Ui(name, parent, false);
        go.AddComponent<Animator>();
        go.AddComponent<AniEvent>();
        return go;
    }

    public static T Dialog<T>(string name, Transform parent) where T : Dialog
    {
        return DialogObj(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// A button that calls the target's public method; a click's argument is parsed to the
    /// method's parameter type.
    /// </summary>
    public static Button Btn(string name, Transform parent, Component target, string method)
    {
        Button b = Ui(name, parent).AddComponent<Button>();
        Wired[b] = new KeyValuePair<Component, string>(target, method);
        b.onClick.AddListener(() => Call(target, method, PendingArg));
        return b;
    }

    public static void Call(Component target, string method, string arg)
    {
        MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
        ParameterInfo[] ps = m.GetParameters();
        object[] args = null;
        if (ps.Length == 1)
        {
            Type t = ps[0].ParameterType;
            args = new object[] { t == typeof(bool) ? (object)bool.Parse(arg ?? "true") : t == typeof(int) ? (object)int.Parse(arg ?? "0") : arg };
        }
        try
        {
            m.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
    }

    /// <summary>
    /// Gives each public field of the component that is still unset a blank placeholder object
    /// named after it under the parent: labels, images, panels and the like that the scene holds
    /// only for looks. Placeholder panels start hidden.
    /// </summary>
    public static void Placeholders(Component c, Transform parent)
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (f.GetValue(c) != null)
            {
                continue;
            }
            Type t = f.FieldType;
            bool array = t.IsArray;
            Type e = array ? t.GetElementType() : t;
            object value;
            if (e == typeof(Text))
            {
                value = Label(f.Name, parent);
            }
            else if (e == typeof(Image))
            {
                value = Img(f.Name, parent);
            }
            else if (e == typeof(TextMesh))
            {
                value = Obj(f.Name, parent).AddComponent<TextMesh>();
            }
            else if (e == typeof(GameObject))
            {
                value = Ui(f.Name, parent, false);
            }
            else if (e == typeof(RectTransform) || e == typeof(Transform))
            {
                value = Ui(f.Name, parent).transform;
            }
            else if (e == typeof(Sprite) || e == typeof(Material) || e == typeof(AudioClip))
            {
                UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(e);
                asset.name = f.Name;
                value = asset;
            }
            else
            {
                continue;
            }
            if (array)
            {
                Array a = Array.CreateInstance(e, 1);
                a.SetValue(value, 0);
                value = a;
            }
            f.SetValue(c, value);
        }
    }
}
