/*
 * Runs the game as a console loop. It registers GameScene.Build as scene 0, loads it, runs one
 * frame and prints the screen, then reads lines until input ends or Application.quit is set. A
 * line is either "select NAME", which prints the gizmos that object's behaviours draw, or a lone
 * button word, which Click turns into a call on a panel's script between frames. Otherwise it is
 * key names with a frame count, which go to Engine.Run. Show prints after every line except a
 * select and a line with an unknown word.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the scene, runs its frames from the lines typed and prints what the
/// screen shows after each line.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Console.WriteLine("keys held and frames (50 a second), e.g. \"D 25\" or \"J\"; buy, restart, quit, retry; select NAME");
        SceneManager.scenes[0] = GameScene.Build;
        Engine.Load(0);
        // One frame calls each behaviour's Start and Update before the first Show reads the
        // labels.
        Engine.Run(1);
        Show();
        string line;
        while (!Application.quit && (line = Console.ReadLine()) != null)
        {
            // An empty line leaves no words, so it runs one frame with no keys held.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0 && words[0] == "select")
            {
                Select(string.Join(" ", words.Skip(1)));
                continue;
            }
            // Button words count only when alone: "buy 3" reaches the key parsing and is rejected
            // as "no key buy".
            if (words.Length == 1 && new[] { "buy", "restart", "quit", "retry" }.Contains(words[0]))
            {
                Click(words[0]);
            }
            else
            {
                // key names, and a number of frames
                var keys = new List<KeyCode>();
                int frames = 1;
                string unknown = null;
                foreach (var word in words)
                {
                    // Numbers are tried before key names because Enum.TryParse would also accept a
                    // digit string as a KeyCode. The last number wins, so "D 10 5" runs 5 frames,
                    // and 0 runs none.
                    if (int.TryParse(word, out var count))
                    {
                        frames = count;
                    }
                    else if (Enum.TryParse(word, true, out KeyCode key))
                    {
                        keys.Add(key);
                    }
                    else
                    {
                        unknown = word;
                    }
                }
                // One unknown word rejects the whole line, so no frames run and nothing is shown.
                if (unknown != null)
                {
                    Console.WriteLine("no key " + unknown);
                    continue;
                }
                Engine.Run(frames, keys.ToArray());
            }
            Show();
        }
    }

    // a button is there only while its panel is shown
    static void Click(string button)
    {
        // Restart and quit both live on the pause menu. Find returns null while a panel is
        // inactive, which is how a button absent from the screen gets refused.
        var panel = GameObject.Find(button == "buy" ? "Shop" : button == "retry" ? "Restart" : "Pause menu");
        if (panel == null)
        {
            Console.WriteLine("no " + button + " button on the screen");
            return;
        }
        // a frame draws the panel before it can be clicked, and more carry out the click
        Engine.Run(1);
        if (button == "buy")
        {
            panel.GetComponent<ShopScript>().buyHealthFlask();
        }
        else if (button == "restart")
        {
            panel.GetComponent<Menu>().restart();
        }
        else if (button == "quit")
        {
            panel.GetComponent<Menu>().quit();
        }
        else
        {
            // Retry is handled by the Game Script Manager, which holds the restart panel, rather
            // than by the panel itself.
            GameObject.Find("Game Script Manager").GetComponent<RestartGame>().retry();
        }
        Engine.Run(2);
    }

    static void Select(string name)
    {
        var selected = GameObject.Find(name);
        if (selected == null)
        {
            Console.WriteLine("nothing named " + name);
            return;
        }
        // Clearing first makes the printout list only this selection's gizmos; Engine.Call skips
        // disabled behaviours, so those draw nothing.
        Gizmos.drawn.Clear();
        foreach (var behaviour in selected.components.OfType<MonoBehaviour>())
        {
            Engine.Call(behaviour, "OnDrawGizmosSelected");
        }
        Console.WriteLine("gizmos of " + name + ": " + string.Join("; ", Gizmos.drawn));
    }

    static void Show()
    {
        // After quit the scene objects still exist, but nothing more is printed.
        if (Application.quit)
        {
            return;
        }
        // All canvas children are gathered, active or not. Labels print whatever their state, and
        // the "shown" line keeps only active panels without a Text.
        var canvas = GameObject.Find("Canvas").transform.children.Select(c => c.gameObject).ToList();
        var sounds = GameObject.Find("Sound Manager").GetComponent<AudioSource>().played;
        var music = GameObject.Find("Background music").GetComponent<AudioSource>().isPlaying;
        var human = GameObject.Find("Human").transform.position;
        // Engine.objects holds only scene objects, so the orc prefab is never counted, and dead
        // orcs drop out through isAlive.
        var orcs = Engine.objects.Select(o => o.GetComponent<OrcScript_2>()).Where(o => o != null && o.isAlive).Select(o => o.transform.position).ToList();
        Console.WriteLine(string.Join(" | ", canvas.Select(c => c.GetComponent<Text>()).Where(t => t != null).Select(t => t.text)));
        Console.WriteLine("shown: " + string.Join(", ", canvas.Where(c => c.activeSelf && c.GetComponent<Text>() == null).Select(c => c.name)));
        // A clip can be null when Resources.Load found no file, so it prints as an empty name.
        Console.WriteLine("sounds: " + string.Join(", ", sounds.Select(s => s?.name)));
        // Clearing makes each Show list only the sounds played since the previous one.
        sounds.Clear();
        Console.WriteLine("music: " + (music ? "playing" : "stopped"));
        // Only orcs within 4 units are listed. At the start, an orc at (6, 0.5) is about 6.02 from
        // the origin and is left out.
        Console.WriteLine("player at " + human + ", orcs left: " + orcs.Count + ", near: " + string.Join(" ", orcs.Where(o => (o - human).magnitude < 4f)));
    }
}
