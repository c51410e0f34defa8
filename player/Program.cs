using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using IXNETEC.Managers;
using IXNETEC.Views;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part and no more: loads the first scene, runs the frame loop and takes typed
/// commands, one a line: wait SECONDS, click OBJECT METHOD [ARG], screen, quit.
/// </summary>
public static class Host
{
    public static void Main(string[] args)
    {
        int at = Array.IndexOf(args, "--data");
        Start(at >= 0 && at + 1 < args.Length ? args[at + 1] : "./save");
        string line;
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                Console.Write(Command(line));
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
                Console.Error.WriteLine(e.InnerException ?? e);
            }
        }
        Stop();
    }

    /// <summary>Loads the scene on the save in that folder: panels and rows start hidden.</summary>
    public static void Start(string dataDir)
    {
        Directory.CreateDirectory(dataDir);
        Application.persistentDataPath = Path.GetFullPath(dataDir);
        GameStarter start = Engine.LoadScene<GameStarter>(t => !typeof(BasePanelView).IsAssignableFrom(t) && !typeof(BaseBottomPanelView).IsAssignableFrom(t)
            && !typeof(BaseElementView).IsAssignableFrom(t))
            .GetComponent<GameStarter>();
        // As the scene file has it: the panels sit on the UI canvas, the achievement list scrolls, the
        // loading screen holds its animation and message, the world map has a flag per map.
        ViewManager views = start.ViewManager;
        foreach (BasePanelView panel in views.GetComponentsInChildren<BasePanelView>(true))
        {
            panel.transform.SetParent(views.CanvasUI.transform);
        }
        views.AchievementMenuPanelView.AchievementElementGrid.gameObject.AddComponent<ScrollRect>();
        views.LoadingScreen.AddComponent<ImageAnimator>();
        views.LoadingMessage.transform.SetParent(views.LoadingScreen.transform);
        views.WorldMapView.FlagList = Enum.GetValues<WorldMapView.FlagIndex>().Select(f =>
        {
            var flag = new GameObject("Flag" + f);
            flag.transform.SetParent(views.WorldMapView.transform);
            return new WorldMapView.FlagObject { Name = f, Flag = flag.AddComponent<Image>() };
        }).ToArray();
        Engine.Run(3f, 1f / 60);
    }

    /// <summary>The player leaves: the game is paused, as a phone does, so it saves.</summary>
    public static void Stop()
    {
        Engine.Pause(true);
    }

    public static string Command(string line)
    {
        string[] w = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return "";
        switch (w[0])
        {
            case "wait":
                Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
                return "";
            case "screen":
                return string.Concat(Engine.Objects.Where(o => o.activeInHierarchy).Select(o =>
                    Engine.PathOf(o) + string.Concat(o.GetComponents<Text>().Select(t => " \"" + t.text + "\"")) + "\n"));
            case "click":
                Click(w[1], w[2], w.Length > 3 ? w[3] : null);
                Engine.Run(0.1f);
                return "";
            default:
                throw new ArgumentException("unknown command: " + w[0]);
        }
    }

    /// <summary>Does what a wired button does: calls that public method of the view on that object.</summary>
    public static void Click(string objectName, string method, string arg)
    {
        GameObject target = Engine.Find(objectName) ?? throw new ArgumentException("no object " + objectName);
        foreach (MonoBehaviour view in target.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = view.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1))
                ?? view.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 1 && x.GetParameters()[0].IsOptional);
            if (m == null) continue;
            ParameterInfo[] p = m.GetParameters();
            m.Invoke(view, p.Length == 0 ? null : new[] { arg == null ? p[0].DefaultValue : Argument(p[0].ParameterType, arg) });
            return;
        }
        throw new ArgumentException("no method " + method + " on " + objectName);
    }

    private static object Argument(Type type, string arg)
    {
        if (type == typeof(string)) return arg;
        if (type.IsEnum) return Enum.Parse(type, arg);
        if (type == typeof(GameObject)) return Engine.Find(arg);
        if (typeof(Component).IsAssignableFrom(type)) return Engine.Find(arg).GetComponent(type);
        return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }
}
