// Stands in for the Unity player: builds the scene and the prefabs in code (no scene or prefab files),
// runs frames of 0.02 s, reads typed commands and prints the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using FENLETRA.BRIVATIA_Tools;
using FENLETRA.UIFrameWork_1;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    public static bool Quit;
    public static GameObject Canvas;

    static Player() {
        Application.quitting += () => Quit = true;
    }

    public static void Main(string[] args) {
        Load(args.Length > 0 ? args[0] : "Game");
        Console.Write(Screen());
        for (string line; !Quit && (line = Console.ReadLine()) != null;) {
            Do(line);
            if (!Quit) {
                Console.Write(Screen());
            }
        }
    }

    // "GameTest" loads the UI test scene, anything else the scene "Game"; then runs the first frame.
    public static void Load(string scene) {
        Quit = false;
        Panel(typeof(MainPanel), "PlayBtn", "OptionBtn", "GameOverBtn", "FENLETRABtn", "ExitBtn");
        Add(Panel(typeof(OptionPanel), "BGChangeBtn", "ReturnBtn"), "BG", typeof(Image));
        Panel(typeof(FENLETRAPanel), "ReturnBtn");
        GameObject over = Panel(typeof(GameOverPanel), "ReturnBtn");
        Add(over, "CurrentLifeText", typeof(Text));
        Add(over, "HistoryHightLifeText", typeof(Text));
        GameObject play = Panel(typeof(PlayPanel), "ReturnBtn");
        Add(play, "BG", typeof(Image));
        Add(play, "LifeText", typeof(Text));
        Add(play, "LeftMoveBtn", typeof(MoveBtn));
        Add(play, "RightMoveBtn", typeof(MoveBtn));
        Box(Add(play, "Player", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(PlayerController)), 0, -750, 200, 60);
        Box(Add(play, "Ball", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(BallController)), 0, -650, 40, 40);
        Box(Add(play, "LeftWall", typeof(BoxCollider2D)), -590, 0, 100, 2200);
        Box(Add(play, "RightWall", typeof(BoxCollider2D)), 590, 0, 100, 2200);
        Box(Add(play, "TopWall", typeof(BoxCollider2D)), 0, 1010, 1280, 100);
        GameObject item = Resources.Prefabs["Item"] = Box(Add(null, "Item", typeof(Image), typeof(Item), typeof(BoxCollider2D)), 0, 0, 80, 80);
        item.tag = "Item";
        item.GetComponent<BoxCollider2D>().isTrigger = true;
        Add(item, "Info", typeof(Text));
        Resources.Prefabs["Brick"] = Box(Add(null, "Brick", typeof(Image), typeof(Brick), typeof(BoxCollider2D)), 0, 0, 120, 50);
        Resources.Prefabs["Brick"].tag = "Brick";
        Canvas = scene == "GameTest"
            ? Add(null, "Canvas", typeof(UIManager), typeof(GameTest))
            : Add(null, "Canvas", typeof(StartTheGame), typeof(GameController), typeof(UIManager), typeof(LoadLevelData), typeof(AudioSource));
        Canvas.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        SceneManager.LoadScene(Canvas);
        SceneManager.Frame();
    }

    // Adds a named child (a root where parent is null) with its components.
    private static GameObject Add(GameObject parent, string name, params Type[] components) {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent?.transform);
        foreach (Type component in components) {
            child.AddComponent(component);
        }
        return child;
    }

    private static GameObject Panel(Type script, params string[] buttons) {
        GameObject panel = Resources.Prefabs["UIPanel/" + script.Name] = Add(null, script.Name, typeof(CanvasGroup), script);
        foreach (string button in buttons) {
            Add(panel, button, typeof(Button));
        }
        return panel;
    }

    private static GameObject Box(GameObject g, float x, float y, float width, float height) {
        g.transform.localPosition = new Vector3(x, y, 0);
        g.GetComponent<BoxCollider2D>().size = new Vector2(width, height);
        return g;
    }

    public static void Do(string command) {
        string[] words = (command + " ").Split(' ', 2);
        string arg = words[1].Trim();
        try {
            switch (words[0]) {
                case "click": Find(arg).onClick.Invoke(); break;
                case "down": Find(arg).OnPointerDown(new PointerEventData()); break;
                case "up": Find(arg).OnPointerUp(new PointerEventData()); break;
                case "leave": Find(arg).OnPointerExit(new PointerEventData()); break;
                case "key": Input.Axes["Horizontal"] = arg == "left" ? -1 : arg == "right" ? 1 : 0; break;
                case "step":
                    for (int i = int.Parse(arg); i > 0 && !Quit; i--) {
                        SceneManager.Frame();
                    }
                    break;
                case "quit": Quit = true; break;
                default: throw new ArgumentException("commands: click|down|up|leave NAME, key left|right|none, step N, quit");
            }
        } catch (Exception e) {
            Console.Error.WriteLine(e.Message);
        }
    }

    // The visible button of that name whose panel's CanvasGroup lets clicks through.
    private static Button Find(string name) => Shown(Canvas.transform, 0).Select(s => s.Item1.GetComponent<Button>())
        .FirstOrDefault(b => b != null && b.gameObject.name == name && b.transform.parent.GetComponent<CanvasGroup>().blocksRaycasts)
        ?? throw new ArgumentException("no button " + name + " on the screen");

    // Every active object not under a CanvasGroup of alpha 0, with its depth.
    private static IEnumerable<(GameObject, int)> Shown(Transform t, int depth) {
        CanvasGroup group = t.GetComponent<CanvasGroup>();
        return !t.gameObject.activeInHierarchy || group != null && group.alpha == 0 ? []
            : t.Cast<Transform>().SelectMany(c => Shown(c, depth + 1)).Prepend((t.gameObject, depth));
    }

    // A line an object: its name, "text", [sprite], and where it has a collider (local position) and size.
    public static string Screen() {
        string screen = "";
        foreach ((GameObject g, int depth) in Shown(Canvas.transform, 0)) {
            Text text = g.GetComponent<Text>();
            Image image = g.GetComponent<Image>();
            BoxCollider2D box = g.GetComponent<BoxCollider2D>();
            Vector3 p = g.transform.localPosition;
            screen += new string(' ', depth * 2) + g.name + (text != null ? " \"" + text.text + "\"" : "")
                + (image != null ? " [" + image.sprite?.name + "]" : "")
                + (box != null ? $" ({p.x:0},{p.y:0}) {box.size.x:0}x{box.size.y:0}" : "") + "\n";
        }
        return screen + "--\n";
    }
}
