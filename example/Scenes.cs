// The scenes and prefabs the game's scripts expect, built in code as the scene files would hold them.
// Art is a blank placeholder; objects are named as the scripts look them up.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class Scenes
{
    public static void Register()
    {
        Prefabs();
        mmusia.apiUrl = apiUrl.Value;
        EngineHost.RegisterScene("Home", Home);
        EngineHost.RegisterScene("Game", Game);
        EngineHost.RegisterScene("UIGame", UIGame);
        EngineHost.RegisterScene("Settings", Settings);
        EngineHost.RegisterScene("Statistics", Statistics);
    }

    // The promo server's stand-in: stubs/mmusia/api.json of the repository above the program (or the current folder),
    // with {STUBS} made the stubs folder, written once beside the program.
    static readonly Lazy<string> apiUrl = new Lazy<string>(() =>
    {
        foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
            {
                string stubs = Path.Combine(d.FullName, "stubs"), json = Path.Combine(stubs, "mmusia", "api.json");
                if (!File.Exists(json)) continue;
                string path = Path.Combine(AppContext.BaseDirectory, "mmusia_api.json");
                File.WriteAllText(path, File.ReadAllText(json).Replace("{STUBS}", stubs));
                return "file://" + path;
            }
        return mmusia.apiUrl;
    });

    // An object under parent; a UI object (ui) has a RectTransform.
    static GameObject Go(string name, GameObject parent = null, bool ui = true)
    {
        GameObject g = new GameObject(name);
        if (ui) g.AddComponent<RectTransform>();
        if (parent != null) g.transform.SetParent(parent.transform);
        return g;
    }

    static T Add<T>(string name, GameObject parent, bool ui = true) where T : Component { return Go(name, parent, ui).AddComponent<T>(); }

    static Text Txt(string name, GameObject parent, string text)
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    static Image Img(string name, GameObject parent) { return Add<Image>(name, parent); }

    // A button wired as in the Inspector to target.method() or target.method(arg), with its label.
    static Button Btn(string name, GameObject parent, Object target = null, string method = null, string label = null, int? arg = null)
    {
        GameObject g = Go(name, parent);
        Button b = g.AddComponent<Button>();
        b.targetGraphic = g.AddComponent<Image>();
        if (method != null)
        {
            if (arg == null) b.onClick.AddPersistentListener(target, method);
            else b.onClick.AddPersistentListener(target, method, arg.Value);
        }
        if (label != null) Txt(name + "_label", g, label);
        return b;
    }

    // A toggle; its Button stands for the toggle's onValueChanged wiring (the host flips isOn, then presses it).
    static Toggle Tgl(string name, GameObject parent, Object target, string method, string label)
    {
        Toggle t = Btn(name, parent, target, method, label).gameObject.AddComponent<Toggle>();
        t.targetGraphic = t.GetComponent<Image>();
        return t;
    }

    // A screen or panel that fades.
    static GameObject Panel(string name, GameObject parent)
    {
        GameObject g = Go(name, parent);
        g.AddComponent<CanvasGroup>();
        g.AddComponent<CanvasGroupFade>();
        return g;
    }

    static GameObject Off(GameObject g)
    {
        g.SetActive(false);
        return g;
    }

    static Sprite Spr(string name) { return new Sprite { name = name }; }

    static Sprite[] Sprites(string name, int n)
    {
        Sprite[] s = new Sprite[n];
        for (int i = 0; i < n; i++) s[i] = Spr(name + i);
        return s;
    }

    // The main camera: orthographic, at z -10 looking at the board (z 0).
    static void MainCamera(GameObject parent)
    {
        GameObject g = Go("Main Camera", parent, false);
        g.tag = "MainCamera";
        g.transform.localPosition = new Vector3(0, 0, -10);
        g.AddComponent<Camera>().orthographicSize = 2.25f;
    }
}
