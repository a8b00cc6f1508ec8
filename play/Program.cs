/*
 * Reads commands line by line from standard input and turns each into a call on the engine driver,
 * against a scene loaded once before the loop. The first argument, or "prefs.txt", names the file
 * handed to PlayerPrefs.UseFile. Output lines start with "> ". The loop ends at end of input.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds the scene and drives the engine stand-in from commands typed on standard input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        PlayerPrefs.UseFile(args.Length > 0 ? args[0] : "prefs.txt");
        Scene.Load();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // The line is split at the first run of spaces into at most two words, so an argument
            // keeps its inner spaces: "show Main Menu" gives the name "Main Menu".
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var argument = words.Length > 1 ? words[1].Trim() : null;
            switch (words.FirstOrDefault())
            {
                // An empty or blank line yields no words, so FirstOrDefault gives null and the
                // line is skipped silently.
                case null:
                    break;
                // The invariant culture makes "0.5" parse the same under any locale. A missing or
                // unparsable number, like a click with no name, falls through to the usage
                // message.
                case "wait" when float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
                    Engine.Run(seconds);
                    break;
                case "tap":
                    Engine.Tap();
                    break;
                case "click" when argument != null:
                    if (!Engine.Click(argument)) Console.WriteLine("> no active object named " + argument);
                    break;
                case "pause":
                case "resume":
                    // Both words share this case, and the flag is true only for "pause".
                    Engine.ApplicationPause(words[0] == "pause");
                    break;
                case "show":
                    Show(argument);
                    break;
                default:
                    Console.WriteLine("> unknown command: " + line + " (wait SECONDS, tap, click NAME, pause, resume, show [NAME])");
                    break;
            }
        }
    }

    /// <summary>
    /// Prints each active object below the named one, or all: position, text, sprite and playing clip.
    /// </summary>
    private static void Show(string name)
    {
        // With no name, root stays null and every active object is listed.
        var root = name == null ? null : GameObject.Find(name);
        if (name != null && root == null)
        {
            Console.WriteLine("> no active object named " + name);
            return;
        }
        foreach (var go in Engine.Live.Where(o => o.activeInHierarchy && (root == null || Below(o.transform, root.transform))))
        {
            // UI Text is preferred over TextMesh and SpriteRenderer over Image. Only the first
            // AudioSource that is playing is reported.
            var text = go.GetComponent<Text>()?.text ?? go.GetComponent<TextMesh>()?.text;
            var sprite = go.GetComponent<SpriteRenderer>()?.sprite ?? go.GetComponent<Image>()?.sprite;
            var clip = go.GetComponents<AudioSource>().FirstOrDefault(a => a.isPlaying)?.clip;
            Console.WriteLine("> " + go.name + " at " + go.transform.position + (text != null ? " text \"" + text + "\"" : "")
                + (sprite != null ? " sprite " + sprite.name : "") + (clip != null ? " playing " + clip.name : ""));
        }
    }

    /// <summary>
    /// An object counts as below itself, so "show NAME" prints the named object first.
    /// </summary>
    private static bool Below(Transform t, Transform root) => t == root || t.parent != null && Below(t.parent, root);
}
