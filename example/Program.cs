/*
 * Drives a headless run of the game from text commands. Main registers the scene builders, loads
 * scene 0 and lets half a second pass, then reads standard input line by line until it ends. Each
 * line is split on spaces and handed to Command, which acts on scene objects found by name and
 * then, for most commands, advances one 1/60 s frame. Click reaches component methods by
 * reflection, and Show prints the active hierarchy as indented text. Any exception from a command
 * is printed, and the loop goes on with the next line.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// The Unity player's part: builds the scenes, loads scene 0, runs frames and takes commands from
/// standard input, one a line.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // The --ios flag makes the player report the iPhone platform, which PlayCenter.LoadLBData
        // checks to choose its iOS table update.
        if (args.Contains("--ios"))
        {
            Application.platform = RuntimePlatform.IPhonePlayer;
        }
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Run(0.5f);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // When input comes from a file, each non-blank command is echoed with "> " so the
            // transcript shows it above its output.
            if (Console.IsInputRedirected && line.Trim().Length > 0)
            {
                Console.WriteLine("> " + line);
            }
            try
            {
                // A missing word, an unparsable number or an unknown object throws here; the
                // message is printed and reading continues.
                Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        Engine.Quit();
    }

    public static void Command(string[] words)
    {
        // Blank lines and lines starting with # do nothing and advance no frame.
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        switch (words[0])
        {
            case "wait":
                // wait, show and the usage text return early, so they skip the extra frame at the
                // end.
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return;
            case "click":
                Click(Find(words[1]), words[2], words.Skip(3).ToArray());
                break;
            case "toggle":
                Toggle toggle = Find(words[1]).GetComponent<Toggle>();
                toggle.isOn = !toggle.isOn;
                break;
            case "key":
                Engine.Press(words[1]);
                break;
            case "drag":
                // drag needs four numbers: press at (X1, Y1), one frame, move to (X2, Y2), one
                // frame, then release there, so a Shooter sees down, held and up on separate
                // frames.
                float[] coordinates = words.Skip(1).Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                Engine.Mouse(true, new Vector3(coordinates[0], coordinates[1], 0f));
                Engine.Frame(1 / 60f);
                Engine.Mouse(true, new Vector3(coordinates[2], coordinates[3], 0f));
                Engine.Frame(1 / 60f);
                Engine.Mouse(false, new Vector3(coordinates[2], coordinates[3], 0f));
                break;
            case "hit":
                // Engine.Contact gives false when no ball is in flight; this is printed as a note,
                // not thrown.
                if (!Engine.Contact(Find(words[1])))
                {
                    Console.WriteLine("no ball in flight");
                }
                break;
            case "show":
                foreach (GameObject root in Engine.roots.ToList())
                {
                    Show(root.transform, "");
                }
                return;
            default:
                Console.WriteLine("commands: wait S, click OBJECT [COMPONENT.]METHOD [ARG...], toggle NAME, key NAME, drag X1 Y1 X2 Y2, hit NAME, show");
                return;
        }
        // Every other command is followed by one frame, so its effects are in place before the
        // next line runs.
        Engine.Frame(1 / 60f);
    }

    static GameObject Find(string name)
    {
        // GameObject.Find returns only active objects, so a hidden panel must be shown before it
        // can be named.
        return GameObject.Find(name) ?? throw new Exception("no active object " + name);
    }

    /// <summary>
    /// A button's persistent call: the public method of the named object's component that has it,
    /// the arguments converted to its parameters.
    /// </summary>
    static void Click(GameObject target, string method, string[] args)
    {
        string[] name = method.Split('.');
        // Only components on the target itself count, not those on its children; with
        // COMPONENT.METHOD, the component's type name must match too.
        foreach (MonoBehaviour component in target.transform.GetComponentsInChildren<MonoBehaviour>().Where(c => c.gameObject == target && (name.Length == 1 || c.GetType().Name == name[0])))
        {
            // Candidates are public methods with that name and the same argument count. Overloads
            // taking only strings sort first, because false orders before true, so "click X
            // SetName 5" with SetName(string) and SetName(int) calls the string one. The first
            // candidate is invoked and Click returns; a failed conversion throws instead of trying
            // the next candidate.
            foreach (MethodInfo m in component.GetType().GetMethods().Where(m => m.Name == name[^1] && m.GetParameters().Length == args.Length).OrderBy(m => m.GetParameters().Any(p => p.ParameterType != typeof(string))))
            {
                // Enum parameters take the member name; other parameters go through
                // Convert.ChangeType with the invariant culture, so "0.5" becomes 0.5 whatever the
                // machine's locale.
                object[] values = m.GetParameters().Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i]) : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                m.Invoke(component, values);
                return;
            }
        }
        // Reached only when no matching component has a fitting method.
        throw new Exception(target.name + " has no " + method + " with " + args.Length + " arguments");
    }

    /// <summary>The stand-in renderer: active objects, indented, with their texts.</summary>
    static void Show(Transform t, string indent)
    {
        // An inactive object prints nothing, and neither do its children.
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        Graphic graphic = t.GetComponent<Graphic>();
        // TextMeshPro text wins over legacy Text; an empty or missing text adds nothing, otherwise
        // ": text" follows the name.
        string text = (t.GetComponent<TextMeshProUGUI>()?.text ?? t.GetComponent<Text>()?.text) is string s && s != "" ? ": " + s : "";
        // A color is printed only when it differs from white, so default graphics add nothing.
        string color = graphic && graphic.color != Color.white ? " " + graphic.color : "";
        string toggle = t.GetComponent<Toggle>() is Toggle tg ? (tg.isOn ? " [on]" : " [off]") : "";
        Console.WriteLine(indent + t.gameObject.name + text + color + toggle);
        foreach (Transform child in t)
        {
            // Each level of depth indents by two more spaces.
            Show(child, indent + "  ");
        }
    }
}
