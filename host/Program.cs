// The example host: plays Unity's part for the game. It loads the launcher object, runs frames and takes typed
// commands, one a line, from the keyboard or a piped file (see the README).
using System;
using System.Globalization;
using System.Linq;
using LorleVan;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

public static class Program
{
    public static void Main()
    {
        GameEntry.CreateLauncher();
        Engine.Run(1f);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 2);
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "": break;
                case "tap": Tap(arg); break;
                case "wait": Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "show": Show(); break;
                case "back": UGuiForm.BackKey(); Engine.Step(); break;
                case "pause":
                    AndroidActivity.Background(int.Parse(arg));
                    Engine.Run(0.2f);
                    break;
                case "quit": return;
                default: Console.WriteLine("commands: tap PATH, wait SECONDS, show, back, pause SECONDS, quit"); break;
            }
        }
    }

    /// <summary>The hierarchy path of an object from its form or entity root.</summary>
    public static string PathOf(Transform t)
    {
        string path = t.name;
        while ((t = t.parent) != null && t.GetComponent<UIForm>() == null && t.GetComponent<UnityGameFramework.Runtime.Entity>() == null)
            path = t.name + "/" + path;
        return t == null ? path : t.name + "/" + path;
    }

    /// <summary>
    /// Clicks the active Button or Toggle whose hierarchy path ends with that path (or starts with its first
    /// name and ends with its last), the top form's first (PATH#N: the Nth of those, as list items share a path),
    /// then runs a frame.
    /// </summary>
    public static bool Tap(string path)
    {
        string[] nth = path.Split('#');
        path = nth[0];
        string first = path.Split('/')[0], last = path.Substring(path.LastIndexOf('/') + 1);
        Selectable target = GameEntry.UI.GetAllLoadedUIForms().Select(f => f.gameObject).Concat(Engine.Roots())
            .SelectMany(r => r.GetComponentsInChildren<Selectable>()).Distinct().Where(s => s is Button || s is Toggle)
            .Where(s => s.gameObject.activeInHierarchy && (("/" + PathOf(s.transform)).EndsWith("/" + path)
                || PathOf(s.transform).StartsWith(first + "/") && PathOf(s.transform).EndsWith("/" + last)))
            .ElementAtOrDefault(nth.Length > 1 ? int.Parse(nth[1]) - 1 : 0);
        if (target == null)
        {
            Console.WriteLine("no active button at " + path);
            return false;
        }
        try { ((IPointerClickHandler)target).OnPointerClick(new PointerEventData(EventSystem.current)); }
        catch (Exception e) { Engine.Report(e is System.Reflection.TargetInvocationException t ? t.InnerException : e); }
        Engine.Step();
        return true;
    }

    private static void Show()
    {
        foreach (UIForm form in GameEntry.UI.GetAllLoadedUIForms().Reverse())
        {
            Console.WriteLine("form " + form.name);
            Print(form.gameObject, true);
        }
        Console.WriteLine("scene");
        foreach (UnityGameFramework.Runtime.Entity entity in GameEntry.Entity.GetAllLoadedEntities().Where(e => e.gameObject.activeInHierarchy))
            Print(entity.gameObject, false);
    }

    private static void Print(GameObject root, bool buttons)
    {
        foreach (Text text in root.GetComponentsInChildren<Text>().Where(t => !string.IsNullOrEmpty(t.text)))
            Console.WriteLine("  " + PathOf(text.transform) + ": " + text.text);
        foreach (TextMesh text in root.GetComponentsInChildren<TextMesh>().Where(t => !string.IsNullOrEmpty(t.text)))
            Console.WriteLine("  " + PathOf(text.transform) + ": " + text.text);
        if (!buttons) return;
        foreach (Selectable s in root.GetComponentsInChildren<Selectable>().Where(s => s.interactable && (s is Button || s is Toggle)))
            Console.WriteLine("  [" + PathOf(s.transform) + "]");
    }
}
