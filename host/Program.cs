// The start: does what the Unity editor and player would. It builds the scenes, prefabs and data in code
// (Scenes.cs), then runs the frame loop on typed commands from standard input, one a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Drives the engine from outside: Start loads the first scene, and Do turns one typed command
    /// into input or an action for a single frame, then runs the rest of a second.
    /// </summary>
    public static class Game
    {
        public static void Main()
        {
            Start();
            string line;
            // Stops when input ends or when a script has called Application.Quit.
            while (!Engine.Quitting && (line = Console.ReadLine()) != null)
                Do(line);
        }

        public static void Start()
        {
            // Reset also clears the registered scenes, so it has to come before Register.
            Engine.Reset();
            Scenes.Register();
            SceneManager.LoadScene("Main");
            // One second is 20 frames of 0.05 s, and they all run before the first command is
            // read.
            Engine.Run(1);
        }

        // The command acts on the next frame; then one second of game time runs (wait: that many seconds).
        public static void Do(string command)
        {
            string[] words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            // The name is every word after the verb up to the first whole number: "press Play
            // Button 2" gives "Play Button" and n = 2; with no number at the end, n stays 0, which
            // Find reads as 1.
            string name = string.Join(" ", words.Skip(1).TakeWhile(w => !int.TryParse(w, out _)));
            int.TryParse(words.Last(), out int n);
            Action act = null;
            switch (words[0])
            {
                case "wait":
                    if (words.Length < 2 || !float.TryParse(words[1], CultureInfo.InvariantCulture, out float seconds))
                        goto default;
                    Engine.Run(seconds);
                    return;
                case "click":
                    // "click x y" moves the pointer first; a bare "click" keeps the previous
                    // position.
                    if (words.Length == 3)
                    {
                        if (!float.TryParse(words[1], CultureInfo.InvariantCulture, out float x) || !float.TryParse(words[2], CultureInfo.InvariantCulture, out float y))
                            goto default;
                        Engine.Pointer = new Vector3(x, y);
                    }
                    Engine.Click = true;
                    break;
                case "key":
                    if (words.Length < 2 || !Enum.TryParse(words[1], out KeyCode key))
                        goto default;
                    Engine.Key = key;
                    break;
                case "press":
                    // The action is deferred so that it runs inside the next frame, before that
                    // frame's Start and Update calls.
                    act = () => Press(Find(name, n));
                    break;
                case "hover":
                    // A name that matches nothing prints a message in Find and then does nothing
                    // here.
                    act = () => Find(name, n)?.Components.OfType<IPointerEnterHandler>().ToList().ForEach(h => h.OnPointerEnter(new PointerEventData()));
                    break;
                case "leave":
                    act = () => Find(name, n)?.Components.OfType<IPointerExitHandler>().ToList().ForEach(h => h.OnPointerExit(new PointerEventData()));
                    break;
                default:
                    Console.WriteLine("Unknown command: " + command);
                    return;
            }
            Engine.Frame(act);
            // With the frame above, this adds 0.95 s, which is 19 frames, so each command takes
            // exactly 20 frames.
            Engine.Run(1 - Engine.Step);
        }

        // The n-th (from 1) shown GameObject of that name.
        private static GameObject Find(string name, int n)
        {
            // Matches follow Engine.Objects order and only active objects count, so hidden ones do
            // not shift n.
            GameObject found = Engine.Objects.Where(go => go.name == name && go.activeInHierarchy).Skip(Math.Max(n, 1) - 1).FirstOrDefault();
            if (found == null)
                Console.WriteLine("Nothing shown called " + name);
            return found;
        }

        private static void Press(GameObject target)
        {
            // A Button wins over a Toggle on the same object; anything else is ignored.
            if (target?.GetComponent<Button>() is Button button)
            {
                button.onClick?.Invoke();
            }
            else if (target?.GetComponent<Toggle>() is Toggle toggle)
            {
                // The new value is set before listeners hear it, and they receive it as their
                // argument.
                toggle.isOn = !toggle.isOn;
                toggle.onValueChanged?.Invoke(toggle.isOn);
            }
        }
    }
}
