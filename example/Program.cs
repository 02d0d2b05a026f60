// The start: a console host that plays the engine's part. It loads the scene named on the command line, then runs
// typed commands and prints what the screen shows after each. README.md lists them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// The opponent that the host plays in the arena. It is set by "opponent join", and the shoot,
    /// rematch and leave moves expect a join to have come first.
    /// </summary>
    static Opponent opponent;

    public static void Main(string[] args)
    {
        Scenes.Register();
        // The word "multi" anywhere among the arguments turns on multiplayer mode, and it is
        // skipped when the scene name is chosen.
        MyGameManager.Instance.IsMultiPlayerMode = args.Contains("multi");
        // The first argument other than "multi" names the scene. With no such argument the shop
        // scene "GunSelection" loads, so "multi Arena" loads Arena in multiplayer mode.
        SceneManager.LoadScene(args.FirstOrDefault(a => a != "multi") ?? "GunSelection");
        Time.Frame();
        Show();
        // Input is read until it ends. Blank lines are skipped without an echo or a print. Each
        // other command is echoed with "> ", then run, then followed by the screen.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            // RemoveEmptyEntries keeps repeated spaces from making empty words, so "Shop  Buy"
            // still gives two words.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine("> " + line);
            Run(words);
            Show();
        }
    }

    static void Run(string[] words)
    {
        // The words wait, back, fire and opponent are commands of their own. Any other first word
        // is taken by Press as the name of an object.
        switch (words[0])
        {
            case "wait":
                // Time is run forward by the given seconds, parsed with the invariant culture so
                // that "1.5" reads the same everywhere. The early return skips the extra frame at
                // the end.
                Time.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return;
            case "back":
                // The back button is played as Escape on Android. The platform is set, Escape is
                // held for exactly one frame and then released, and the usual closing frame
                // follows.
                Application.platform = RuntimePlatform.Android;
                Input.held.Add(KeyCode.Escape);
                Time.Frame();
                Input.held.Remove(KeyCode.Escape);
                break;
            case "fire":
                Scenes.Fire(words[1]);
                break;
            case "opponent":
                Play(words[1], words.Skip(2).FirstOrDefault());
                break;
            default:
                Press(words);
                break;
        }
        // Every command except wait ends with one frame, so whatever it started runs once before
        // Show prints.
        Time.Frame();
    }

    static void Play(string move, string argument)
    {
        // Opponent moves need the arena's GameManagerforMultiplayer. In any other scene its
        // Instance is null and nothing is played.
        if (Archery.GameManagerforMultiplayer.Instance == null)
        {
            Console.WriteLine("the opponent plays in the arena");
            return;
        }
        switch (move)
        {
            // A join without a name plays as "Robin". In "opponent shoot 7", the 7 is the number
            // of points the shot adds to the opponent's Score. An unknown move does nothing.
            case "join": opponent = new Opponent(argument ?? "Robin"); break;
            case "shoot": opponent.Shoot(int.Parse(argument)); break;
            case "rematch": opponent.Rematch(); break;
            case "leave": opponent.Leave(); break;
        }
    }

    // A button press: the named object's public method, with an int argument where it takes one.
    static void Press(string[] words)
    {
        GameObject target;
        if (words.Length > 1 && Scenes.named.TryGetValue(words[0], out target))
        {
            // The object's first MonoBehaviour is tried first, then the GameObject itself, so its
            // public methods such as SetActive can also be pressed. The ?. skips an object that
            // has no script.
            foreach (object script in new object[] { target.GetComponent<MonoBehaviour>(), target })
            {
                // A method is matched by its name and its number of parameters. Among overloads
                // with the same count, the first one found is used.
                MethodInfo method = script?.GetType().GetMethods().FirstOrDefault(m => m.Name == words[1] && m.GetParameters().Length == words.Length - 2);
                if (method == null) continue;
                // Each word is parsed as an int and then converted to the first parameter's type.
                // With 2, an int parameter gets 2 and a float parameter gets 2.0.
                object[] arguments = words.Skip(2).Select(w => Convert.ChangeType(int.Parse(w), method.GetParameters()[0].ParameterType)).ToArray();
                // DoNotWrapExceptions makes an exception thrown by the button appear as itself
                // rather than wrapped in a TargetInvocationException.
                method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, arguments, null);
                return;
            }
        }
        // Reached when the name is unknown, when no method word is given, or when neither the
        // script nor the object has a public method with that name and that many parameters.
        Console.WriteLine("no such button");
    }

    // Each text, image and slider, the objects with a tag (panels, sharks, effects) and the cameras on.
    static void Show()
    {
        Console.WriteLine("scene: " + Application.loadedLevelName);
        var on = new List<string>();
        var cameras = new List<string>();
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            GameObject g = t.gameObject;
            // Each component gets its own line, so an object that has both a Text and an Image
            // prints twice.
            Text text = g.GetComponent<Text>();
            Image image = g.GetComponent<Image>();
            Slider slider = g.GetComponent<Slider>();
            Camera camera = g.GetComponent<Camera>();
            if (text != null) Console.WriteLine("  " + g.name + ": " + text.text);
            // An image without a sprite shows its fill amount instead, for example "fill 0.50" for
            // a half-full bar.
            if (image != null) Console.WriteLine("  " + g.name + ": " + (image.sprite != null ? image.sprite.name : "fill " + Number(image.fillAmount)));
            if (slider != null) Console.WriteLine("  " + g.name + ": " + Number(slider.value));
            // A camera under another object is shown as root/name, for example "Player/PlayerCam".
            // Disabled cameras are left out.
            if (camera != null && camera.enabled) cameras.Add(t.root == t ? g.name : t.root.name + "/" + g.name);
            // The on list holds the names of objects tagged anything but Untagged, such as panels
            // tagged UI and sharks tagged EnemyShark.
            if (g.tag != "Untagged") on.Add(g.name);
        }
        Console.WriteLine("  on: " + string.Join(", ", on));
        if (cameras.Count > 0) Console.WriteLine("  cameras on: " + string.Join(", ", cameras));
    }

    /// <summary>
    /// Prints two decimals with a dot, so 0.5 becomes "0.50".
    /// </summary>
    static string Number(float value) => value.ToString("0.00", CultureInfo.InvariantCulture);
}
