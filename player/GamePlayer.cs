// The host's part of Unity: the scene table, the frame loop in real time, and input and screen as
// typed commands (show, type, toggle, click, key, wait, scene, quit).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Commands run on the caller's thread between frames; key, click and scene run one frame after
/// acting, wait runs frames for its seconds, and type, toggle and show run none themselves.
/// </summary>
public sealed class GamePlayer
{
    public const float FrameTime = 1f / 60f;
    public const string FirstScene = "Loading AduQ";

    readonly TextWriter output;

    public GamePlayer(TextWriter output)
    {
        this.output = output;
    }

    /// <summary>
    /// Set by the quit command or latched from Engine.QuitRequested after a frame; nothing here
    /// clears it again.
    /// </summary>
    public bool QuitRequested { get; private set; }

    public void Start()
    {
        // Reset comes first so the scene table registers into a fresh engine; Start then needs
        // FirstScene to be among the names Register has just added.
        Engine.Reset();
        SceneTable.Register();
        Engine.Start(FirstScene);
    }

    /// <summary>Runs frames in real time for the given seconds (one frame at least).</summary>
    public void RunFrames(float seconds)
    {
        Stopwatch clock = Stopwatch.StartNew();
        // A do-while, so even a zero-second wait runs one frame; frames continue until the elapsed
        // total reaches seconds or a quit has been latched.
        do
        {
            long frameStart = clock.ElapsedMilliseconds;
            Engine.Frame();
            QuitRequested |= Engine.QuitRequested;
            // The budget truncates to 16 ms: a frame that took 5 ms sleeps 11 ms, and a frame of
            // 16 ms or more does not sleep at all.
            int rest = (int)(FrameTime * 1000) - (int)(clock.ElapsedMilliseconds - frameStart);
            if (rest > 0) Thread.Sleep(rest);
        }
        while (clock.Elapsed.TotalSeconds < seconds && !QuitRequested);
    }

    public void Execute(string line)
    {
        // At most three words, the last keeping its inner spaces: "type inputFieldUserID hello
        // world" gives the command, the field name and "hello world".
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        try
        {
            switch (words[0])
            {
                case "show": output.Write(Show()); break;
                case "type": Type(words[1], words.Length > 2 ? words[2] : string.Empty); break;
                case "toggle": Find<Toggle>(words[1]).isOn = words[2] == "on"; break;
                case "click": Click(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : null); break;
                case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); RunFrames(FrameTime); break;
                case "wait": RunFrames(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); break;
                // Takes the raw text after "scene " rather than a split word, so names with
                // spaces, such as "Table Selection AduQ", stay whole.
                case "scene": SceneManager.LoadScene(line.Trim().Substring(6)); RunFrames(FrameTime); break;
                case "quit": QuitRequested = true; break;
                default: output.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is ArgumentException || e is FormatException || e is InvalidOperationException)
        {
            // Only these four kinds become error lines; ArgumentOutOfRangeException, as from
            // Substring on a bare "scene", counts as an ArgumentException. Any other exception
            // leaves Execute.
            output.WriteLine("error: " + e.Message);
        }
    }

    /// <summary>The scene's name, then every active Text and InputField as "path: text".</summary>
    public string Show()
    {
        StringBuilder screen = new StringBuilder("scene: " + Application.loadedLevelName + "\n");
        foreach ((string path, GameObject go) in Objects())
        {
            if (!go.activeInHierarchy) continue;
            Text text = go.GetComponent<Text>();
            InputField owner = go.transform.parent == null ? null : go.transform.parent.gameObject.GetComponent<InputField>();
            // A placeholder Text is dropped once its InputField holds text, so a filled field
            // shows only through its bracketed value.
            bool isHiddenPlaceholder = owner != null && owner.placeholder == text && owner.text.Length > 0;
            // Disabled or empty Texts are skipped, and line breaks become " / " so each entry
            // stays on one output line.
            if (text != null && text.enabled && text.text.Length > 0 && !isHiddenPlaceholder) screen.Append(path + ": " + text.text.Replace("\n", " / ") + "\n");
            InputField input = go.GetComponent<InputField>();
            if (input != null) screen.Append(path + ": [" + input.text + "]\n");
        }
        return screen.ToString();
    }

    /// <summary>Every object with its path, in hierarchy order.</summary>
    public static IEnumerable<(string, GameObject)> Objects()
    {
        foreach (GameObject root in Engine.Roots.ToList())
            foreach ((string, GameObject) item in Walk(root.name, root.transform)) yield return item;
    }

    /// <summary>
    /// Depth-first with each parent before its children and children in sibling order; a path joins
    /// the names from the root with "/".
    /// </summary>
    static IEnumerable<(string, GameObject)> Walk(string path, Transform t)
    {
        yield return (path, t.gameObject);
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            foreach ((string, GameObject) item in Walk(path + "/" + child.gameObject.name, child)) yield return item;
        }
    }

    /// <summary>The active object named by its name or the end of its path, with component T.</summary>
    public static T Find<T>(string name) where T : Component
    {
        foreach ((string path, GameObject go) in Objects())
            if (go.activeInHierarchy && (path == name || path.EndsWith("/" + name)) && go.GetComponent<T>() != null) return go.GetComponent<T>();
        throw new ArgumentException("no active " + typeof(T).Name + " named " + name);
    }

    /// <summary>Types the text into the field, a character at a time through its validation, then ends the edit.</summary>
    void Type(string name, string text)
    {
        InputField field = Find<InputField>(name);
        field.text = string.Empty;
        foreach (char c in text)
        {
            // Each character passes through onValidateInput with the current text and the end
            // position as insert index; a returned '\0' drops that character.
            char added = field.onValidateInput == null ? c : field.onValidateInput(field.text, field.text.Length, c);
            if (added != '\0') field.text += added;
        }
        // onEndEdit fires once with the final text; listeners such as the buy-in UpdateSlider are
        // attached there.
        field.onEndEdit.Invoke(field.text);
    }

    /// <summary>Calls Component[#i].Method with the argument, as a button's onClick would.</summary>
    void Click(string target, string argument)
    {
        // Splits at the last dot: "AduQHUDInGame#1.BtnLobby" gives type AduQHUDInGame, zero-based
        // index 1 among the active ones in hierarchy order, and method BtnLobby; no suffix means
        // index 0.
        int dot = target.LastIndexOf('.');
        string componentName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
        int index = 0;
        int hash = componentName.IndexOf('#');
        if (hash >= 0)
        {
            index = int.Parse(componentName.Substring(hash + 1));
            componentName = componentName.Substring(0, hash);
        }
        // Matches by the runtime type's short name; ElementAtOrDefault gives null when too few
        // match, which becomes the error below.
        MonoBehaviour component = Objects().Select(o => o.Item2).Where(go => go.activeInHierarchy)
            .SelectMany(go => go.GetComponents<MonoBehaviour>()).OfType<MonoBehaviour>().Where(c => c.GetType().Name == componentName).ElementAtOrDefault(index);
        if (component == null) throw new ArgumentException("no active " + componentName + " #" + index);
        MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (method == null) throw new ArgumentException(componentName + " has no method " + methodName);
        ParameterInfo[] parameters = method.GetParameters();
        // Only the first parameter is filled, from the argument; a parameterless method gets null,
        // which Invoke takes as no arguments.
        object[] args = parameters.Length == 0 ? null : new[] { Convert(argument, parameters[0].ParameterType) };
        try
        {
            method.Invoke(component, args);
        }
        catch (TargetInvocationException e)
        {
            // An exception thrown by the handler itself is unwrapped, recorded in
            // Engine.Exceptions and logged rather than printed as an error line, and the frame
            // below still runs.
            Engine.Exceptions.Add(e.InnerException);
            UnityEngine.Debug.LogException(e.InnerException);
        }
        RunFrames(FrameTime);
    }

    static object Convert(string value, Type type)
    {
        if (value == null) throw new ArgumentException("the method takes a " + type.Name);
        // Enums parse by member name; other types go through ChangeType with the invariant
        // culture, so "2.5" gives 2.5 for a float parameter whatever the system locale.
        if (type.IsEnum) return Enum.Parse(type, value);
        return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
    }
}
