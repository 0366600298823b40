// The host's stand-in for what the editor would have set: a blank UI element, object or sound
// source for each reference field of a scene script that is still unset and shown in the inspector.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Placeholders
{
    /// <summary>
    /// Make builds only these types; a field of any other type stays unset.
    /// </summary>
    private static readonly Type[] Made = { typeof(Text), typeof(Image), typeof(Button), typeof(Slider), typeof(Toggle),
        typeof(Outline), typeof(RectTransform), typeof(Transform), typeof(GameObject), typeof(AudioSource), typeof(Animator), typeof(ParticleEmitter), typeof(ParticleSystem) };

    // Fills the unset fields of every script on the object and its children.
    public static void Fill(GameObject root)
    {
        // Inactive children are included; scripts from the engine's own assembly are skipped, so
        // only game scripts are filled.
        foreach (MonoBehaviour script in root.GetComponentsInChildren<MonoBehaviour>(true))
            if (script.GetType().Assembly != typeof(GameObject).Assembly) Fill(script, script.gameObject, 0);
    }

    private static void Fill(object target, GameObject owner, int depth)
    {
        // Nested data objects deeper than three levels below the script are not visited, which
        // also ends recursion through data that refers to itself.
        if (depth > 3) return;
        foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            // Keeps the fields the inspector would show: public or marked SerializeField, not
            // NonSerialized, not HideInInspector.
            if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsNotSerialized || f.IsDefined(typeof(HideInInspector))) continue;
            Type t = f.FieldType;
            object value = f.GetValue(target);
            // An array that exists is filled element by element; a null array falls through to
            // Make, which returns null for array types, so it stays null.
            if (t.IsArray && value is Array array)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    object item = array.GetValue(i);
                    // A destroyed Unity object compares false and counts as unset; the new element
                    // is named after the field and index, for example "lights_0".
                    if (item == null || (item is UnityEngine.Object o && !o)) array.SetValue(Make(t.GetElementType(), f.Name + "_" + i, owner), i);
                    else if (IsData(item.GetType())) Fill(item, owner, depth + 1);
                }
            }
            else if (value != null && IsData(t)) Fill(value, owner, depth + 1);
            else if (value == null || (value is UnityEngine.Object o && !o))
            {
                object made = Make(t, f.Name, owner);
                if (made != null) f.SetValue(target, made);
            }
        }
    }

    private static bool IsData(Type t)
    {
        // Plain serializable classes, with no Unity objects, strings, collections or delegates.
        return t.IsClass && t.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(t) && t != typeof(string)
            && !typeof(IEnumerable).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
    }

    private static object Make(Type t, string name, GameObject owner)
    {
        if (!Made.Contains(t)) return null;
        // UI types need a RectTransform, so their object is created with one.
        bool ui = typeof(Graphic).IsAssignableFrom(t) || typeof(Selectable).IsAssignableFrom(t) || t == typeof(Outline) || t == typeof(RectTransform);
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.transform.SetParent(owner.transform, false);
        if (t == typeof(GameObject)) return go;
        if (t == typeof(Transform) || t == typeof(RectTransform)) return go.transform;
        // A Button gets an Image as its graphic, so a field named "play" gets a child "play" with
        // RectTransform, Image and Button.
        if (t == typeof(Button)) go.AddComponent<Image>();
        return go.AddComponent(t);
    }
}
