/*
 * Runs the game from a console. Start clears the host, registers the scene builders and requests
 * Main Menu, then advances the clock by one step so the load can take place. Main then reads one
 * command per line and hands it to Do. Do turns the command into a key press, an input message to
 * the Player or a LevelManager button method, and then advances time. After each command, Main
 * prints the resulting frame, or the help text when Do rejects the line.
 */
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the host's part, loading "Main Menu" and running the frames, with typed commands for
/// the player's input and each frame printed as text.
/// </summary>
public static class Program
{
    public const string Help = "commands: a | d | r (key down for a frame), move X Y, fire, release, click METHOD (LoadGame, LoadManul, LoadMainMenu, LeftSelecteButton, RightSelecteButton, QuitGame), wait SECONDS";

    // The time that passes after each command but wait.
    private const float Step = 0.1f;

    public static void Main()
    {
        Start();
        Console.WriteLine(Host.Print());
        string line;
        // Stops once a script has called Application.Quit or standard input ends.
        while (!Host.QuitCalled && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Do(line) ? Host.Print() : Help);
        }
    }

    public static void Start()
    {
        Host.Clear();
        Scenes.Register();
        SceneManager.LoadScene("Main Menu");
        Host.Run(Step);
    }

    // Carries out one command; false when it is not one.
    public static bool Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : "";
        // Parsed with the invariant culture, so 0.5 reads the same on any locale; wait advances
        // exactly that long and skips the usual step at the end.
        if (command == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            Host.Run(seconds);
            return true;
        }
        if (words.Length == 1 && (command == "a" || command == "d" || command == "r"))
        {
            // Upper-casing turns a into KeyCode.A; the key counts as down only in the first frame
            // of the step run below.
            Host.Press(Enum.Parse<KeyCode>(command.ToUpperInvariant()));
        }
        else if (command == "move" && words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x) && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
        {
            // With no Player in the scene, as on the menus, nothing is sent, yet the command still
            // succeeds and time still passes.
            GameObject.Find("Player")?.SendMessage("OnMove", new InputValue(new Vector2(x, y)));
        }
        else if ((command == "fire" || command == "release") && words.Length == 1)
        {
            GameObject.Find("Player")?.SendMessage("OnFire", new InputValue(command == "fire" ? 1f : 0f));
        }
        else if (command == "click" && words.Length == 2)
        {
            // Only public parameterless instance methods declared on LevelManager itself match, so
            // an unknown name or one taking arguments gives null.
            MethodInfo button = typeof(LevelManager).GetMethod(words[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly, Type.EmptyTypes);
            LevelManager levelManager = UnityEngine.Object.FindObjectOfType<LevelManager>();
            // Fails, so the help is printed, when the method is unknown or the current scene has
            // no LevelManager; no time passes then.
            if (button == null || levelManager == null)
            {
                return false;
            }
            button.Invoke(levelManager, null);
        }
        else
        {
            return false;
        }
        Host.Run(Step);
        return true;
    }
}
