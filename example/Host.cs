/*
 * Builds the game once and then drives it as a text console. Start resets the engine and input,
 * builds every asset, registers the two scenes and loads MainMenu. Execute turns each typed line
 * into a button tap, a key change, a stick move or a timed run, and then prints Screen. Every
 * screen, and every button lookup, is worked out fresh from Visible, so the button names a player
 * types are the ones the last screen showed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>The host's console: reads a player's typed commands, passes them to the game and prints the screen.</summary>
public static class Host
{
    /// <summary>Starts the game: builds the assets, registers the two scenes and loads MainMenu.</summary>
    public static void Start()
    {
        // Engine and input are reset before any asset is built or scene registered, so everything
        // that follows goes into the fresh state.
        Engine.Reset();
        CrossPlatformInputManager.Reset();
        GameAssets.Build();
        Engine.RegisterScene("MainMenu", MainMenuScene.Build);
        Engine.RegisterScene("MainGame", MainGameScene.Build);
        Engine.LoadScene("MainMenu");
        // Advances the engine one step after loading, as each input command in Execute does.
        Engine.Step();
    }

    /// <summary>Carries out one command line and returns the screen after it.</summary>
    public static string Execute(string line)
    {
        // RemoveEmptyEntries drops repeated spaces, so "  click   Play " gives ["click", "Play"].
        // A blank line gives no words and returns the screen without stepping.
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        StringBuilder output = new StringBuilder();
        if (words.Length == 0) return Screen();
        // With only a command word, arg is empty: click then reports "no button  on the screen",
        // press fails to parse, and wait reports "not a number".
        string arg = words.Length > 1 ? words[1] : string.Empty;
        switch (words[0])
        {
            case "click":
                output.Append(Click(arg));
                // Any message from Click is printed above the screen that follows the step.
                Engine.Step();
                break;
            case "press":
            case "release":
                KeyCode key;
                // Enum.TryParse is case-sensitive here, so "Space" parses and "space" does not; a
                // numeric word such as "32" also parses as that KeyCode value. Failing returns
                // early, with no step and no screen.
                if (!Enum.TryParse(arg, out key))
                {
                    return "unknown key " + arg + "\n";
                }
                if (words[0] == "press") Input.Press(key);
                else Input.Release(key);
                Engine.Step();
                break;
            case "stick":
                float x = 0, y = 0;
                // A missing coordinate stays 0 and words after the third are ignored: "stick 1"
                // sets x=1, y=0, and "stick" alone centres the stick. The && keeps words[2] from
                // being read when it is absent.
                if ((words.Length > 1 && !Number(words[1], out x)) || (words.Length > 2 && !Number(words[2], out y)))
                {
                    return "not a number " + string.Join(" ", words, 1, words.Length - 1) + "\n";
                }
                CrossPlatformInputManager.SetAxis("Horizontal", x);
                CrossPlatformInputManager.SetAxis("Vertical", y);
                // Any non-zero direction also holds Fire down, so aiming always shoots; "stick 0
                // 0" releases it.
                if (x != 0 || y != 0) CrossPlatformInputManager.SetButtonDown("Fire");
                else CrossPlatformInputManager.SetButtonUp("Fire");
                Engine.Step();
                break;
            case "wait":
                float seconds;
                if (!Number(arg, out seconds))
                {
                    return "not a number " + arg + "\n";
                }
                // Runs the engine for the parsed time instead of one step; the value is passed on
                // as parsed, sign included.
                Engine.Run(seconds);
                break;
            default:
                // An unknown command returns only the help line, without stepping or printing the
                // screen.
                return "commands: click NAME, press KEY, release KEY, stick X Y, wait SECONDS, quit\n";
        }
        return output + Screen();
    }

    static bool Number(string word, out float value)
    {
        // The invariant culture makes "0.5" parse the same on any machine locale;
        // NumberStyles.Float accepts a sign and an exponent but not thousands separators.
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    /// <summary>Taps the active button named NAME (NAME#2 for the second of that name), as a finger would.</summary>
    public static string Click(string name)
    {
        Button button = FindButton(name);
        if (button == null) return "no button " + name + " on the screen\n";
        // A found button that is disabled or not interactable is ignored silently: no message and
        // no onClick.
        if (!button.enabled || !button.interactable) return string.Empty;
        // The button is made the EventSystem's selection before onClick runs, so handlers that
        // read currentSelectedGameObject see it.
        EventSystem.current.currentSelectedGameObject = button.gameObject;
        button.onClick.Invoke();
        return string.Empty;
    }

    public static Button FindButton(string name)
    {
        foreach (KeyValuePair<string, Button> b in VisibleButtons())
        {
            // Matches the exact key, #n suffix included, so "Play#2" finds the second visible
            // button named Play.
            if (b.Key == name) return b.Value;
        }
        return null;
    }

    static IEnumerable<KeyValuePair<string, Button>> VisibleButtons()
    {
        // seen counts the buttons of each name met so far, and TryGetValue leaves n at 0 for a new
        // name. Three buttons named Play become "Play", "Play#2" and "Play#3", in SceneObjects
        // order; a hidden one is skipped and so shifts the numbers after it.
        Dictionary<string, int> seen = new Dictionary<string, int>();
        foreach (GameObject g in Visible())
        {
            Button b = g.GetComponent<Button>();
            if (b == null) continue;
            int n;
            seen.TryGetValue(g.name, out n);
            seen[g.name] = ++n;
            yield return new KeyValuePair<string, Button>(n == 1 ? g.name : g.name + "#" + n, b);
        }
    }

    /// <summary>Active scene objects on the screen, less panels that their Hide animation has sent off it.</summary>
    static IEnumerable<GameObject> Visible()
    {
        foreach (GameObject g in Engine.SceneObjects())
        {
            if (!g.activeInHierarchy || Hidden(g.transform)) continue;
            yield return g;
        }
    }

    static bool Hidden(Transform t)
    {
        // A UI object counts as off screen when its world x is at least half the screen width from
        // 0; with a width of 800, x = 400 or x = -400 is hidden.
        if (t is RectTransform && Mathf.Abs(t.position.x) >= UnityEngine.Screen.width / 2f) return true;
        // Walks the object and each of its parents: if any of them last played an animation whose
        // name starts with "Hide", the object counts as hidden.
        for (; t != null; t = t.parent)
        {
            Animation a = t.GetComponent<Animation>();
            if (a != null && a.lastPlayed != null && a.lastPlayed.StartsWith("Hide")) return true;
        }
        return false;
    }

    /// <summary>The screen: each active Text as name: text, the buttons one can tap, the sounds playing and the reports.</summary>
    public static string Screen()
    {
        StringBuilder s = new StringBuilder();
        s.Append("[" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "]\n");
        foreach (GameObject g in Visible())
        {
            Text t = g.GetComponent<Text>();
            // Line breaks become spaces so each Text takes one line; empty or disabled Texts are
            // skipped.
            if (t != null && t.enabled && t.text.Length > 0) s.Append("  " + g.name + ": " + t.text.Replace("\r\n", " ").Replace("\n", " ") + "\n");
            Slider slider = g.GetComponent<Slider>();
            // "0.##" prints at most two decimals: 1 → "1", 0.5 → "0.5", 0.333 → "0.33".
            if (slider != null) s.Append("  " + g.name + ": " + slider.value.ToString("0.##", CultureInfo.InvariantCulture) + "\n");
        }
        List<string> buttons = new List<string>();
        foreach (KeyValuePair<string, Button> b in VisibleButtons())
        {
            // "(locked)" marks the buttons that Click would find but ignore.
            buttons.Add(b.Value.enabled && b.Value.interactable ? b.Key : b.Key + "(locked)");
        }
        s.Append("  buttons: " + string.Join(", ", buttons) + "\n");
        List<string> sounds = new List<string>();
        // Sounds are gathered from every scene object, visible or not.
        foreach (GameObject g in Engine.SceneObjects())
        {
            AudioSource a = g.GetComponent<AudioSource>();
            // A looping source with a clip shows the clip name plus " (loop)". Otherwise the last
            // one-shot name is shown, then the clip name, and "?" if neither exists.
            if (a != null && a.isPlaying) sounds.Add((a.clip != null && a.loop ? a.clip.name : a.lastOneShot != null ? a.lastOneShot.name : a.clip != null ? a.clip.name : "?") + (a.loop ? " (loop)" : string.Empty));
        }
        if (sounds.Count > 0) s.Append("  sounds: " + string.Join(", ", sounds) + "\n");
        foreach (string r in Engine.Reports) s.Append("  > " + r + "\n");
        // Reports are cleared after printing, so each appears on exactly one screen.
        Engine.Reports.Clear();
        return s.ToString();
    }
}
