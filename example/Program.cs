// The host's part: builds in code the objects that the scripts look up by name, then plays mouse
// commands from a file (or standard input) through the engine's frames.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Printed by Show in this order; each must exist, as Show uses Find's result unchecked.
    /// </summary>
    private static readonly string[] panels = { "InstrumentPanel", "SamplePanel", "RulesPanel", "GameOverPanel" };

    public static int Main(string[] args)
    {
        // Commands come from the file named by the first argument, else from standard input.
        return Run(args.Length > 0 ? File.OpenText(args[0]) : Console.In);
    }

    public static int Run(TextReader commands)
    {
        // Reset first, so a repeated Run starts from an empty scene; the first Frame gives every
        // script its Start before any command.
        Engine.Reset();
        BuildScene();
        Engine.Frame();
        string line;
        // Stops at end of input or once a script has asked to quit; number counts blank and
        // comment lines too.
        for (int number = 1; (line = commands.ReadLine()) != null && !Application.quitRequested; number++)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                // Blank lines and lines whose first word begins with # are skipped.
                if (words.Length > 0 && !words[0].StartsWith("#"))
                {
                    Play(words);
                }
            }
            catch (Exception e)
            {
                // Reflection wraps a called method's error in TargetInvocationException, so the
                // inner message is shown when present; the first failing line ends the run with
                // code 1 and no final Show.
                Console.Error.WriteLine($"line {number}: {line}: {e.InnerException?.Message ?? e.Message}");
                return 1;
            }
        }
        Show();
        return 0;
    }

    private static void BuildScene()
    {
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        Painter painter = camera.AddComponent<Painter>();
        // Prefabs stay out of the scene: they get no Start or Update, and Find does not see them;
        // Instantiate copies their components into each new object.
        painter.curvePrefab = new GameObject("Curve", false);
        painter.curvePrefab.AddComponent<LineRenderer>();
        painter.curvePrefab.AddComponent<LinePrefab>();
        painter.dotPrefab = new GameObject("Dot", false);

        GameObject mouse = new GameObject("MouseHelper");
        mouse.AddComponent<MouseHelper>();
        // The engine starts overlap tests only from circle colliders, so this small trigger circle
        // is how the mouse object touches anything.
        CircleCollider2D pointer = mouse.AddComponent<CircleCollider2D>();
        pointer.radius = 0.1f;
        pointer.isTrigger = true;

        Panel("InstrumentPanel", 800, 1080).AddComponent<PanelController>();
        Panel("SamplePanel", 800, 1080).AddComponent<SamplePanelController>();
        Panel("RulesPanel", 1600, 900).AddComponent<RulesPanelController>();
        GameObject gameOver = Panel("GameOverPanel", 800, 400);
        gameOver.AddComponent<GameOverController>();
        GameObject gameOverText = Panel("GameOverText", 600, 100);
        gameOverText.AddComponent<Text>();
        gameOverText.transform.parent = gameOver.transform;
        Panel("TurnText", 400, 100).AddComponent<Text>();
        new GameObject("Controller").AddComponent<Controller>();
    }

    private static GameObject Panel(string name, float width, float height)
    {
        GameObject panel = new GameObject(name);
        panel.AddComponent<RectTransform>().rect = new Rect { width = width, height = height };
        return panel;
    }

    private static void Play(string[] words)
    {
        switch (words[0])
        {
            case "down":
                // A press takes two frames: the first only moves the pointer, the second sets the
                // button, so GetMouseButtonDown holds on that frame with the pointer already in
                // place.
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                Engine.Frame();
                Input.held = true;
                Engine.Frame();
                break;
            case "move":
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                Engine.Frame();
                break;
            case "up":
                // Frame copies held into wasHeld at its end, so GetMouseButtonUp is true for just
                // this one frame.
                Input.held = false;
                Engine.Frame();
                break;
            case "wait":
                // Seconds become frames at 60 a second, rounded: wait 0.5 runs 30 frames, and zero
                // or less runs none.
                for (int i = (int)Math.Round(Number(words[1]) * 60); i > 0; i--)
                {
                    Engine.Frame();
                }
                break;
            case "call":
                // The type is found by full name in the assembly holding Painter, and the first
                // scene object carrying it gets the public parameterless method; an unknown name
                // throws and ends the run.
                Type type = typeof(Painter).Assembly.GetType(words[1]);
                Component target = Engine.scene.Select(g => g.GetComponent(type)).First(c => c != null);
                type.GetMethod(words[2], Type.EmptyTypes).Invoke(target, null);
                Engine.Frame();
                break;
            case "show":
                Show();
                break;
            default:
                throw new FormatException("unknown command");
        }
    }

    /// <summary>
    /// Invariant culture: a dot is the decimal separator on every locale, for reading and printing
    /// alike.
    /// </summary>
    private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    private static string Format(float value) => value.ToString("0.00", CultureInfo.InvariantCulture);

    private static void Show()
    {
        Transform camera = GameObject.Find("Main Camera").transform;
        Console.WriteLine("state: " + camera.GetComponent<Painter>().state);
        foreach (Transform child in camera)
        {
            LineRenderer line = child.GetComponent<LineRenderer>();
            Vector3[] positions = new Vector3[line.positionCount];
            line.GetPositions(positions);
            Console.WriteLine($"{child.gameObject.name} | {child.tag} | {Format(line.startColor.r)} {Format(line.startColor.g)} {Format(line.startColor.b)} | "
                + string.Join(" ", positions.Select(p => $"({Format(p.x)}, {Format(p.y)})")));
        }
        Console.WriteLine("turn: " + GameObject.Find("TurnText").GetComponent<Text>().text);
        foreach (string panel in panels)
        {
            Vector3 position = GameObject.Find(panel).transform.localPosition;
            Console.WriteLine($"{panel} ({Format(position.x)}, {Format(position.y)})");
        }
        Console.WriteLine("game over: " + GameObject.Find("GameOverText").GetComponent<Text>().text);
    }
}
