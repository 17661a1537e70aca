// The host: loads "Home", then turns each line of standard input into the player's input and steps the frames it takes.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

public static class Program
{
    static void Main()
    {
        // SOLITAIRE_DATA picks the save folder. When it is unset or empty, the folder is save
        // under the current directory.
        string data = Environment.GetEnvironmentVariable("SOLITAIRE_DATA");
        EngineHost.Reset(string.IsNullOrEmpty(data) ? Path.Combine(Directory.GetCurrentDirectory(), "save") : data);
        // Register runs first: it builds the prefabs and registers the five scenes that LoadScene
        // looks up by name.
        Scenes.Register();
        EngineHost.LoadScene("Home");
        string line;
        // Runs until a command makes the host request quit or standard input ends; ReadLine
        // returns null at the end.
        while (!EngineHost.quitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank and all-space lines are skipped without an echo.
            if (line == "") continue;
            Console.WriteLine("> " + line);
            // A failing command is logged and the loop goes on. A TargetInvocationException from
            // Call's reflective Invoke is unwrapped to the invoked method's own exception.
            try { Do(line); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
        }
        // When input ended without a quit command, quitting here lets the host's quit path run
        // anyway.
        if (!EngineHost.quitRequested) EngineHost.Quit();
    }

    /// <summary>
    /// One frame of 1/60 s. Tap, drag and key each step one frame after every press and every
    /// release.
    /// </summary>
    static void Frame() { EngineHost.Step(1f / 60f); }

    public static void Do(string line)
    {
        // The command is the text before the first space, and the rest is trimmed. "drag Pile1 to
        // Pile2" gives cmd drag and rest "Pile1 to Pile2".
        int sp = line.IndexOf(' ');
        string cmd = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
        switch (cmd)
        {
            // Parsed with the invariant culture, so "0.5" means half a second whatever the system
            // locale.
            case "wait": EngineHost.Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
            case "call": Call(rest.Split(' ')); break;
            case "click": Click(rest); break;
            case "tap":
                // Touch has already moved the pointer and printed any failure, so a failed tap
                // presses nothing.
                if (!Touch(rest, out Vector3 p)) break;
                EngineHost.MouseDown();
                Frame();
                EngineHost.MouseUp();
                Frame();
                break;
            case "drag":
                int to = rest.IndexOf(" to ");
                // Both ends are resolved before anything is pressed; a missing " to " or an
                // unknown name prints the usage line.
                if (to < 0 || !Touch(rest.Substring(0, to), out Vector3 a) || !Touch(rest.Substring(to + 4), out Vector3 b)) { Console.WriteLine("drag NAME to NAME"); break; }
                // Touch on the target left the pointer at b, so it is put back on a before the
                // press.
                EngineHost.mousePosition = a;
                EngineHost.MouseDown();
                Frame();
                // Eight movement frames at i/8, from 0.125 to 1, so the last one lands exactly on
                // b before the release.
                for (int i = 1; i <= 8; i++)
                {
                    EngineHost.mousePosition = Vector3.Lerp(a, b, i / 8f);
                    Frame();
                }
                EngineHost.MouseUp();
                Frame();
                break;
            case "key":
                // An unknown key name throws in Enum.Parse, and Main logs it.
                KeyCode k = Enum.Parse<KeyCode>(rest);
                EngineHost.KeyDown(k);
                Frame();
                EngineHost.KeyUp(k);
                Frame();
                break;
            case "background": EngineHost.ApplicationPause(true); break;
            case "foreground": EngineHost.ApplicationPause(false); break;
            case "quit": EngineHost.Quit(); break;
            case "show": Show(); break;
            default: Console.WriteLine("unknown command: " + cmd); break;
        }
    }

    // call Type.Method [int]: a public method of the active component of that type, as a button wired to it calls it.
    static void Call(string[] words)
    {
        // LastIndexOf keeps a dotted type name whole: "A.B.Run" looks up type A.B in MainScript's
        // assembly and method Run.
        int dot = words[0].LastIndexOf('.');
        Type type = dot < 0 ? null : typeof(MainScript).Assembly.GetType(words[0].Substring(0, dot));
        // FindObjectOfType gives one active instance. With none, or with an unknown type, the call
        // prints a message and stops.
        Object target = type == null ? null : Object.FindObjectOfType(type);
        if (target == null) { Console.WriteLine("no active " + (dot < 0 ? words[0] : words[0].Substring(0, dot))); return; }
        string name = words[0].Substring(dot + 1);
        int n = words.Length - 1;
        // Candidates are public instance methods of that name taking at least n parameters, with
        // every extra one optional. The one with the fewest parameters wins, so "call X.Go 1"
        // prefers Go(int) over Go(int, bool = false).
        MethodInfo m = type.GetMethods().Where(x => x.Name == name && !x.IsStatic && x.GetParameters().Length >= n
                && x.GetParameters().Skip(n).All(q => q.IsOptional)).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
        if (m == null) { Console.WriteLine("no method " + words[0] + " taking " + n + " argument(s)"); return; }
        // Each word is parsed as an int and converted to its parameter's type, such as 2 to 2f for
        // a float, and unfilled optional parameters get their defaults. A word that is not a
        // number throws FormatException, which Main logs.
        object[] args = m.GetParameters().Select((q, i) => i < n ? Convert.ChangeType(int.Parse(words[i + 1]), q.ParameterType) : q.DefaultValue).ToArray();
        // A method that returns an IEnumerator is started as a coroutine on the target, not just
        // called.
        if (m.Invoke(target, args) is IEnumerator routine) ((MonoBehaviour)target).StartCoroutine(routine);
    }

    // click NAME: presses the button on the active object (flipping a toggle first), else sends it pointer-up.
    static void Click(string name)
    {
        // GameObject.Find sees only active objects, so a button on a hidden panel is reported as
        // missing.
        GameObject g = GameObject.Find(name);
        if (g == null) { Console.WriteLine("no active object " + name); return; }
        Button b = g.GetComponent<Button>();
        IPointerUpHandler[] up = g.GetComponents<IPointerUpHandler>();
        if (b != null)
        {
            // Inactive, disabled or non-interactable buttons are refused instead of clicked.
            if (!b.isActiveAndEnabled || !b.interactable) { Console.WriteLine(name + " is not interactable"); return; }
            Toggle t = g.GetComponent<Toggle>();
            // The flip comes first so that the listener sees the new isOn.
            if (t != null) t.isOn = !t.isOn;
            b.onClick.Invoke();
        }
        else if (up.Length > 0) foreach (IPointerUpHandler h in up) h.OnPointerUp(new PointerEventData(EventSystem.current));
        else Console.WriteLine(name + " has no button");
    }

    // Puts the pointer on the active object NAME (a card by its name, a deck by its layout name): on its top edge, which
    // stays uncovered when cards lie over it in a pile.
    static bool Touch(string name, out Vector3 p)
    {
        p = Vector3.zero;
        GameObject g = GameObject.Find(name);
        if (g == null || Camera.main == null) { Console.WriteLine(g == null ? "no active object " + name : "no main camera"); return false; }
        // The point lies CardSize.y / 2 - 15 = 40 units above the object's centre in its own
        // space, turned into world and then screen coordinates. It is also left in
        // EngineHost.mousePosition.
        p = EngineHost.mousePosition = Camera.main.WorldToScreenPoint(g.transform.TransformPoint(new Vector3(0, Scenes.CardSize.y / 2 - 15, 0)));
        return true;
    }

    // The plain renderer: the board's decks and their cards, the active texts, the active screens and panels.
    static void Show()
    {
        // With no game scene loaded there is no Klondike, and only texts and screens are printed.
        Klondike rule = Object.FindObjectOfType<Klondike>();
        // Decks print in order draw, foundation, game, stock, and the bool test skips null or
        // destroyed entries. Each card prints as its name followed by (up) or (down).
        if (rule != null)
            foreach (AbstractDeck d in rule.drawDecks.Cast<AbstractDeck>().Concat(rule.asDecks).Concat(rule.gameDecks).Concat(rule.stockDecks))
                if (d) Console.WriteLine("deck " + d.name + ": " + (d.cards.Count == 0 ? "empty" : string.Join(", ", d.cards.Select(c => c.name + (c.showing ? " (up)" : " (down)")))));
        // Only objects active in the hierarchy are printed: each enabled Text gives its text, and
        // a CanvasGroup gives its alpha to two decimals.
        foreach (GameObject g in EngineHost.Objects.Where(x => x.activeInHierarchy))
        {
            foreach (Text t in g.GetComponents<Text>())
                if (t.enabled) Console.WriteLine("text " + g.name + ": \"" + t.text + "\"");
            CanvasGroup cg = g.GetComponent<CanvasGroup>();
            if (cg != null) Console.WriteLine("screen " + g.name + ": alpha " + cg.alpha.ToString("0.00", CultureInfo.InvariantCulture));
        }
    }
}
