/*
 * Drives a scene from text commands. The constructor registers the scene builders and loads one
 * scene. Each Command call then parses one line and does one of these: moves or turns an object,
 * sets the input fields that scripts read, sends a message, changes a menu widget, steps frames or
 * describes an object. Input commands only set values, and scripts see them when a later run
 * command steps PlayerLoop frames. Run then reports each Text whose contents differ from what was
 * last reported, which is the only state a Host keeps between commands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: loads a scene and carries out the typed commands (move, turn, trigger, press,
/// release, key, click, send, pick, run, show) on it. No game logic.
/// </summary>
public class Host
{
    /// <summary>
    /// Holds the last text reported for each label, so a run prints a label only after it changes.
    /// A label that was never reported counts as empty.
    /// </summary>
    Dictionary<Text, string> printed = new Dictionary<Text, string>();

    public Host(string scene)
    {
        // Registers the builders first, so the named scene has one when it is loaded.
        Scenes.Register();
        SceneManager.LoadScene(scene);
    }

    /// <summary>
    /// A scene object by name, active or not; "a/b" is b under a.
    /// </summary>
    public static GameObject Find(string name)
    {
        // Splitting into at most two parts keeps everything after the first slash whole, so
        // "a/b/c" looks for "b/c" under a. When names repeat, the first scene object named a wins.
        // An unknown first name throws ArgumentException, which Command turns into an error line.
        string[] parts = name.Split('/', 2);
        GameObject go = PlayerLoop.SceneObjects().FirstOrDefault(o => o.name == parts[0]);
        if (go == null)
        {
            throw new ArgumentException("no object " + parts[0]);
        }
        return parts.Length == 1 ? go : go.transform.Find(parts[1]).gameObject;
    }

    static float F(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Carries out one command and gives back what it prints.
    /// </summary>
    public string Command(string line)
    {
        // Everything from a '#' on is a comment, and runs of spaces count as one. A blank or
        // comment-only line therefore does nothing and prints nothing.
        int hash = line.IndexOf('#');
        string[] w = (hash >= 0 ? line.Substring(0, hash) : line).Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
        {
            return "";
        }
        try
        {
            switch (w[0])
            {
                case "move":
                    Find(w[1]).transform.position = new Vector3(F(w[2]), F(w[3]), F(w[4]));
                    return "";
                case "turn":
                    Find(w[1]).transform.eulerAngles = new Vector3(F(w[2]), F(w[3]), F(w[4]));
                    return "";
                case "trigger":
                    // Any side word other than left sets the right controller's trigger.
                    if (w[1] == "left")
                    {
                        OVRInput.primaryIndexTrigger = F(w[2]);
                    }
                    else
                    {
                        OVRInput.secondaryIndexTrigger = F(w[2]);
                    }
                    return "";
                case "press":
                    OVRInput.oneDown = true;
                    return "";
                case "release":
                    OVRInput.oneUp = true;
                    return "";
                case "key":
                    Input.keyDown = w[1];
                    return "";
                case "click":
                    Input.mouseDown = true;
                    Input.mousePosition = new Vector3(F(w[1]), F(w[2]), 0);
                    return "";
                case "send":
                    string arg = string.Join(" ", w.Skip(3));
                    // The words after the message name are joined back with single spaces. A whole
                    // integer is sent as an int and anything else as a string: "send a Msg 3"
                    // passes 3, "send a Msg hi there" passes "hi there", and no fourth word passes
                    // null.
                    object value = w.Length < 4 ? null : int.TryParse(arg, out int i) ? i : (object)arg;
                    Find(w[1]).SendMessage(w[2], value);
                    return "";
                case "pick":
                    GameObject picked = Find(w[1]);
                    if (picked.GetComponent<Dropdown>() != null)
                    {
                        picked.GetComponent<Dropdown>().value = int.Parse(w[2]);
                    }
                    else
                    {
                        // An object without a Dropdown is treated as a toggle. Only "1" turns it
                        // on, and any other word turns it off.
                        picked.GetComponent<Toggle>().isOn = w[2] == "1";
                    }
                    return "";
                case "run":
                    int frames = int.Parse(w[1]);
                    // Without a step length each frame advances 0.05 seconds, so "run 20" covers
                    // one second.
                    float dt = w.Length > 2 ? F(w[2]) : 0.05f;
                    for (int f = 0; f < frames; f++)
                    {
                        PlayerLoop.Frame(dt);
                    }
                    return ChangedTexts();
                case "show":
                    return Show(Find(w[1]));
            }
            return "unknown command: " + w[0] + "\n";
        }
        catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException || e is NullReferenceException)
        {
            // Missing words (IndexOutOfRangeException), bad numbers (FormatException) and unknown
            // objects (ArgumentException) end here as one printed line, and the next command still
            // runs.
            return "error: " + e.Message + "\n";
        }
    }

    /// <summary>
    /// Walks every Text in the scene, reports those whose text differs from the last report, and
    /// records the new text. A label seen for the first time is compared with the empty string, so
    /// it shows only if it already has text.
    /// </summary>
    string ChangedTexts()
    {
        StringBuilder sb = new StringBuilder();
        foreach (Text t in PlayerLoop.SceneObjects().Select(go => go.GetComponent<Text>()).Where(c => c != null))
        {
            string last = printed.TryGetValue(t, out string p) ? p : "";
            if (t.text != last)
            {
                printed[t] = t.text;
                sb.Append(t.name + ": " + t.text + "\n");
            }
        }
        return sb.ToString();
    }

    static string Show(GameObject go)
    {
        string s = go.name + ": position " + go.transform.position + (go.activeInHierarchy ? " active" : " inactive");
        Renderer r = go.GetComponent<Renderer>();
        if (r != null)
        {
            // A _Color set through the renderer's property block wins over the material's colour.
            // A renderer without a material counts as white, the same case that prints "material
            // none".
            Color c = r.block.TryGetValue("_Color", out Color b) ? b : r.material == null ? Color.white : r.material.color;
            s += ", material " + (r.material == null ? "none" : r.material.name) + " " + c;
        }
        AudioSource a = go.GetComponent<AudioSource>();
        if (a != null)
        {
            s += ", plays " + a.plays;
        }
        return s + "\n";
    }
}
