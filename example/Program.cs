using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using QuavaRa.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Example;

/// <summary>
/// Starts the game as the engine would (build list, scenes, prefabs, scene 0), then runs one typed
/// command a line from standard input until it ends.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // The data folder is the first argument, else GAME_DATA, else "Platformer" under the local
        // application data folder.
        string data = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_DATA");
        if (string.IsNullOrEmpty(data))
            data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Platformer");
        // This does nothing when the folder already exists.
        Directory.CreateDirectory(data);
        Console.WriteLine("Data folder: " + data);

        // The order is reset, then register, then load: the scenes and prefabs must be known
        // before scene 0 loads.
        EngineHost.Reset(data);
        Game.Register();
        // LoadScene takes effect on the next frame, so one step is run to enter the scene.
        Guard(() => { SceneManager.LoadScene(0); EngineHost.Step(); });

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Runs of spaces and tabs count as one separator. Blank lines and lines starting with
            // # are skipped.
            string[] p = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (p.Length > 0 && !p[0].StartsWith("#"))
                Guard(() => Execute(p));
        }
        EngineHost.Quit();
    }

    private static void Guard(Action action)
    {
        try { action(); }
        catch (Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.WriteLine("Error: " + e.GetType().Name + ": " + e.Message);
        }
    }

    public static void Execute(params string[] p)
    {
        string Arg(int i) => i < p.Length ? p[i] : throw new ArgumentException("missing argument for " + p[0]);
        switch (p[0])
        {
            // Parsed with the invariant culture, so "0.5" reads the same in every locale.
            case "wait": EngineHost.Run(float.Parse(Arg(1), CultureInfo.InvariantCulture)); break;
            case "tap": EngineHost.Tap(ScreenCentre); EngineHost.Step(); break;
            case "swipe":
                Window top = OpenWindows().FirstOrDefault() ?? throw new InvalidOperationException("no open window");
                HorizontalScrollSnap snap = top.GetComponentsInChildren<HorizontalScrollSnap>().FirstOrDefault()
                    ?? throw new InvalidOperationException(top.gameObject.name + " has no pages");
                // Changes the page of the first scroll snap in the top window to the given page
                // index.
                snap.ChangeScreen(int.Parse(Arg(1), CultureInfo.InvariantCulture), true);
                break;
            case "deeplink":
                GameObject receiver = EngineHost.SceneObjects.FirstOrDefault(o => o.transform.parent == null && o.name == "GameManager")
                    ?? throw new InvalidOperationException("no GameManager object");
                receiver.SendMessage("MakeDeeplinkAction", Arg(1));
                break;
            case "press":
                // A Button is invoked directly and refused when not interactable. Any other click
                // handler gets down, up and click at the screen centre, in that order.
                Component target = Find<Component>(Arg(1), c => c is Button || c is IPointerClickHandler);
                if (target is Button button)
                {
                    if (!button.interactable) throw new InvalidOperationException(p[1] + " is not interactable");
                    button.onClick.Invoke();
                    break;
                }
                var pointer = new PointerEventData(EventSystem.current) { position = ScreenCentre };
                if (target is IPointerDownHandler down) down.OnPointerDown(pointer);
                if (target is IPointerUpHandler up) up.OnPointerUp(pointer);
                ((IPointerClickHandler)target).OnPointerClick(pointer);
                break;
            case "set":
                Selectable control = Find<Selectable>(Arg(1));
                if (control is Slider slider) slider.value = float.Parse(Arg(2), CultureInfo.InvariantCulture);
                else if (control is Toggle toggle) toggle.isOn = bool.Parse(Arg(2));
                else throw new ArgumentException(p[1] + " is no Slider or Toggle");
                break;
            case "background": EngineHost.SetApplicationPause(true); break;
            case "foreground": EngineHost.SetApplicationPause(false); break;
            case "show": Show(); break;
            default: Console.WriteLine("Error: unknown command " + p[0]); break;
        }
    }

    /// <summary>Where a typed tap or click lands.</summary>
    private static Vector2 ScreenCentre => new Vector2(Screen.width / 2f, Screen.height / 2f);

    /// <summary>
    /// Only Behaviours can be disabled; other components count as active whenever their object is.
    /// </summary>
    private static bool Active(Component c) =>
        c != null && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

    /// <summary>
    /// Inactive objects are collected too, then filtered out by Active.
    /// </summary>
    private static IEnumerable<Component> Components() =>
        EngineHost.SceneObjects.Where(o => o.transform.parent == null).ToList()
            .SelectMany(o => o.GetComponentsInChildren<Component>(true)).Where(Active);

    /// <summary>
    /// Also true when t is root itself.
    /// </summary>
    private static bool IsUnder(Transform t, Transform root)
    {
        for (; t != null; t = t.parent)
            if (t == root) return true;
        return false;
    }

    /// <summary>
    /// The active object of that name carrying T, on the top window or outside every window: the
    /// windows below the top one are covered by it.
    /// </summary>
    private static T Find<T>(string name, Func<T, bool> accepts = null) where T : Component
    {
        List<T> found = Components().OfType<T>().Where(c => c.gameObject.name == name && (accepts == null || accepts(c))).ToList();
        if (found.Count == 0) throw new ArgumentException("no active " + typeof(T).Name + " named " + name);
        List<Window> windows = OpenWindows();
        // A match on the top window is preferred, else one outside every open window. With no
        // window open, the second test takes any match, so the error below only occurs while
        // windows are open.
        T match = found.FirstOrDefault(c => windows.Count > 0 && IsUnder(c.transform, windows[0].transform))
            ?? found.FirstOrDefault(c => !windows.Any(w => IsUnder(c.transform, w.transform)));
        return match ?? throw new ArgumentException(name + " is covered by " + windows[0].gameObject.name);
    }

    /// <summary>
    /// The scene's UIManager's open windows (a private list, last on top), top first.
    /// </summary>
    private static List<Window> OpenWindows()
    {
        UIManager manager = EngineHost.SceneObjects.Select(o => o.GetComponent<UIManager>()).FirstOrDefault(m => m != null);
        // Reads UIManager's private field by its name, so renaming that field breaks this lookup.
        var list = manager == null ? null : (List<Window>)typeof(UIManager)
            .GetField("_openedWindows", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
        // Reversed so that the top window comes first.
        return list == null ? new List<Window>() : Enumerable.Reverse(list).ToList();
    }

    private static void Show()
    {
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        foreach (Window window in OpenWindows())
        {
            Console.WriteLine("Window: " + window.gameObject.name);
            foreach (Text text in window.GetComponentsInChildren<Text>(false))
                if (Active(text) && !string.IsNullOrEmpty(text.text))
                    Console.WriteLine("  " + text.gameObject.name + ": " + text.text.Replace("\n", " | "));
        }
    }
}
