// The start: registers the scenes, loads "menu" and runs the engine stand-in's frame loop, taking
// typed commands on standard input in place of the player's taps and keys.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Host.Reset(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt");
        Scenes.Register();
        Host.LoadLevel("menu");
        Host.Step(5);
        Console.WriteLine("Commands: <Script>.<Method> [arg] | press <Key> | hold <Key|Axis|Button> <frames> [value] | run <frames> | where <Object> | click <Button> | tap <Object> | send <Object> <Message> [arg] | get <Script>.<field> [Object] | set <Script>.<field> <value> [Object] | texts | prefs | quit");
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try { Run(line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) { Console.WriteLine("! " + e.Message); }
        }
        PrintTexts();
    }

    private static void Run(string[] words)
    {
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "run": Host.Step(int.Parse(words[1])); break;
            case "texts": PrintTexts(); break;
            case "prefs":
                foreach (var p in Host.Prefs.OrderBy(p => p.Key)) Console.WriteLine(p.Key + " = " + p.Value);
                break;
            case "press":
                Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                Host.Step();
                break;
            case "hold": Hold(words); break;
            case "where":
                GameObject go = GameObject.Find(words[1]);
                Console.WriteLine(go == null ? words[1] + " not found" : words[1] + " at " + go.transform.position + (go.transform.parent ? " in " + go.transform.parent.name : ""));
                break;
            case "send":
                GameObject.Find(words[1]).SendMessage(words[2], words.Length > 3 ? (object)float.Parse(words[3], CultureInfo.InvariantCulture) : null);
                Host.Step();
                break;
            case "get": case "set": Field(words); break;
            case "click":
                if (GameObject.Find(words[1]) is GameObject button) Click(button);
                else Console.WriteLine(words[1] + " not found");
                break;
            // A tap on the screen where the object shows, as the game reads a tap on the world.
            case "tap":
                Input.mousePosition = Camera.main.WorldToScreenPoint(GameObject.Find(words[1]).transform.position);
                Host.PressKey(KeyCode.Mouse0);
                Host.Step();
                break;
            default: Call(words); break;
        }
    }

    // A tap: the pointer goes down and up on the object's handlers, then the button clicks.
    private static void Click(GameObject go)
    {
        Pointer(go, true);
        Pointer(go, false);
        go.GetComponent<Button>()?.onClick.Invoke();
        Host.Step();
    }

    // The pointer goes down or up on the object's handlers.
    private static void Pointer(GameObject go, bool down)
    {
        foreach (Component c in go.GetComponents<Component>())
        {
            if (down && c is UnityEngine.EventSystems.IPointerDownHandler d) d.OnPointerDown(null);
            if (!down && c is UnityEngine.EventSystems.IPointerUpHandler u) u.OnPointerUp(null);
        }
    }

    // A key or a UI button held, or an axis (its name may have spaces) set to the value (default 1), for the given frames.
    private static void Hold(string[] words)
    {
        int at = Array.FindIndex(words, 2, w => int.TryParse(w, out _));
        string name = string.Join(" ", words, 1, at - 1);
        int frames = int.Parse(words[at]);
        if (Enum.TryParse(name, out KeyCode key))
        {
            Host.HoldKey(key, true);
            Host.Step(frames);
            Host.HoldKey(key, false);
            return;
        }
        if (GameObject.Find(name) is GameObject button)
        {
            Pointer(button, true);
            Host.Step(frames);
            Pointer(button, false);
            return;
        }
        Host.SetAxis(name, words.Length > at + 1 ? float.Parse(words[at + 1], CultureInfo.InvariantCulture) : 1f);
        Host.Step(frames);
        Host.SetAxis(name, 0f);
    }

    // A method of the first active script of that type, as a UI button's onClick calls it.
    private static void Call(string[] words)
    {
        string[] parts = words[0].Split('.');
        var script = Script(parts[0], null) as MonoBehaviour ?? throw new ArgumentException("no active script " + parts[0]);
        MethodInfo method = script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .First(m => m.Name == parts[1] && m.GetParameters().Length == (words.Length > 1 ? 1 : 0));
        object[] args = words.Length > 1 ? new[] { Convert.ChangeType(words[1], method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) } : null;
        object result = method.Invoke(script, args);
        if (result is System.Collections.IEnumerator routine) script.StartCoroutine(routine);
        Host.Step();
    }

    // A field or property of a component (the first active one, or the named object's), printed or set.
    private static void Field(string[] words)
    {
        string[] parts = words[1].Split('.');
        bool set = words[0] == "set";
        string name = words.Length > (set ? 3 : 2) ? words[set ? 3 : 2] : null;
        Component c = Script(parts[0], name);
        MemberInfo member = c.GetType().GetMember(parts[1], BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)[0];
        if (member is FieldInfo f && set) f.SetValue(c, Convert.ChangeType(words[2], f.FieldType, CultureInfo.InvariantCulture));
        if (member is PropertyInfo p && set) p.SetValue(c, Convert.ChangeType(words[2], p.PropertyType, CultureInfo.InvariantCulture));
        object value = member is FieldInfo fi ? fi.GetValue(c) : ((PropertyInfo)member).GetValue(c);
        Console.WriteLine(words[1] + " = " + value);
    }

    // The first component of that type: on the named object (a live one before a prefab), else on any active one.
    private static Component Script(string type, string objectName)
    {
        return Host.Objects.Where(g => objectName == null ? g.activeInHierarchy : g.name == objectName).OrderBy(g => !g.activeInHierarchy)
            .SelectMany(g => g.GetComponents<Component>()).FirstOrDefault(c => c.GetType().Name == type)
            ?? throw new ArgumentException("no " + type + (objectName == null ? " active" : " on " + objectName));
    }

    private static void PrintTexts()
    {
        Console.WriteLine("--- " + Application.loadedLevelName);
        foreach (Text t in Host.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Text>()))
            if (t.enabled && t.text != "") Console.WriteLine(t.name + ": " + t.text);
    }
}
