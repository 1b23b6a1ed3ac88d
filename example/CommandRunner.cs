/*
 * Drives the game from text. Execute splits one line into a command, an optional object name and
 * an argument, finds the object by a depth-first search of PlayerLoop's roots, checks the
 * arguments and turns the command into pointer state and simulated frames. Press holds the pointer
 * over an object across frames, Frame advances the loop by FrameStep, and Show prints the volume
 * and the active hierarchy, one object per line. Program calls Load before any line runs. Every
 * executed line that isn't blank or a comment advances at least one frame.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The player's mouse and keyboard as typed commands, one a line; each runs at least one frame
/// of 0.02 s. See README for the commands.
/// </summary>
public class CommandRunner
{
    /// <summary>
    /// Seconds per simulated frame; wait divides by it, so 1 second is 50 frames.
    /// </summary>
    public const float FrameStep = 0.02f;

    public void Load(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
        Frame();
    }

    public void Execute(string line)
    {
        // Splits into at most three parts, so the third keeps its spaces: "type NameInput two
        // words" gives the argument "two words".
        string[] words = line.Trim().Split(' ', 3);
        string command = words[0];
        string name = words.Length > 1 ? words[1] : null;
        string argument = words.Length > 2 ? words[2] : "";

        // Blank lines and lines starting with # return before any frame runs, unlike every other
        // line.
        if (command.Length == 0 || command.StartsWith("#"))
        {
            return;
        }

        // For wait the second word is the seconds, not an object, so no search is made; other
        // commands search only when a name is given.
        GameObject target = name == null || command == "wait" ? null : Find(name);
        // wait reads its number from the second word and the others from the third: "wait 0.5" and
        // "slide VolumeSlider 0.5" both give [0.5].
        float[] numbers = Numbers(command == "wait" ? name : argument);
        string problem = null;

        // Checks run in order and the first failure wins, so an unknown command is reported even
        // when its name also matches nothing.
        if (!new[] { "click", "type", "slide", "drag", "wait", "show" }.Contains(command))
        {
            problem = "unknown command: " + command;
        }
        else if (target == null && name != null && command != "wait")
        {
            problem = "no active object named " + name;
        }
        else if (command == "type")
        {
            problem = target == null || target.GetComponent<TMP_InputField>() == null ? "type needs an input field's name" : null;
        }
        else if (command == "slide")
        {
            // A number list that failed to parse comes back empty, so "slide VolumeSlider x" fails
            // the count check here.
            problem = target == null || target.GetComponent<Slider>() == null || numbers.Length != 1 ? "slide needs a slider's name and a value" : null;
        }
        else if (command == "drag")
        {
            problem = target == null || numbers.Length != 2 ? "drag needs a name and two offsets" : null;
        }
        else if (command == "wait")
        {
            problem = numbers.Length != 1 ? "wait needs seconds" : null;
        }

        if (problem != null)
        {
            // A bad line prints its problem and still runs one frame.
            Console.WriteLine(problem);
            Frame();
        }
        else if (command == "click")
        {
            // Without a name, click presses with no pointer target.
            Press(target, Vector3.zero, null);
        }
        else if (command == "type")
        {
            // The text is set directly, not key by key, and then one frame runs.
            target.GetComponent<TMP_InputField>().text = argument;
            Frame();
        }
        else if (command == "slide")
        {
            // The value is set after the button-down frame and before the release frame.
            Press(target, Vector3.zero, () => target.GetComponent<Slider>().value = numbers[0]);
        }
        else if (command == "drag")
        {
            Press(target, new Vector3(numbers[0], numbers[1], 0f), null);
        }
        else if (command == "wait")
        {
            // Rounds seconds to frames, with a floor of one: 0.5 gives 25 frames; 0.01 gives
            // Math.Round(0.5) = 0, raised to 1; a negative wait also runs 1.
            for (int i = Math.Max(1, (int)Math.Round(numbers[0] / FrameStep)); i > 0; i--)
            {
                Frame();
            }
        }
        else
        {
            // The frame runs before the print, so the listing includes that frame's changes.
            Frame();
            Show();
        }
    }

    static float[] Numbers(string text)
    {
        // A null text, from wait with no second word, counts as empty; repeated spaces make no
        // empty parts.
        string[] parts = (text ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Invariant culture, so "0.5" parses the same under any system locale; a token that fails
        // becomes NaN.
        float[] numbers = parts.Select(part => float.TryParse(part, NumberStyles.Float, CultureInfo.InvariantCulture, out float number) ? number : float.NaN).ToArray();
        // One bad token empties the whole list: "3 x" gives [] rather than [3], so the argument
        // counts fail instead of a partial list being used.
        return numbers.Any(float.IsNaN) ? new float[0] : numbers;
    }

    /// <summary>
    /// The first active object of the scene with that name, depth first.
    /// </summary>
    public static GameObject Find(string name)
    {
        // activeInHierarchy also skips objects under an inactive parent, such as everything under
        // GameScenes' Prefabs holder.
        return PlayerLoop.Roots.SelectMany(Descendants).FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    static System.Collections.Generic.IEnumerable<GameObject> Descendants(GameObject gameObject)
    {
        // Yields the object before its subtree, the same preorder that Print lists objects in.
        return new[] { gameObject }.Concat(Children(gameObject).SelectMany(Descendants));
    }

    public static GameObject[] Children(GameObject gameObject)
    {
        return Enumerable.Range(0, gameObject.transform.childCount).Select(i => gameObject.transform.GetChild(i).gameObject).ToArray();
    }

    /// <summary>
    /// Button down over the target, then a slider moves; a drag moves the mouse by the offset in
    /// the next frame; the button goes up in the frame after.
    /// </summary>
    static void Press(GameObject target, Vector3 offset, Action whileDown)
    {
        // The target stays set after the release; only mouseHeld is cleared.
        PlayerLoop.pointerTarget = target;
        PlayerLoop.mouseHeld = true;
        Frame();

        if (whileDown != null)
        {
            whileDown();
        }

        // Only x and y count; a zero offset skips the move frame, so click and slide take two
        // frames and drag takes three.
        if (offset.x != 0f || offset.y != 0f)
        {
            // The offset is added to the current mouse position, so drag offsets are relative.
            PlayerLoop.MoveMouse(Input.mousePosition + offset);
            Frame();
        }

        PlayerLoop.mouseHeld = false;
        Frame();
    }

    static void Frame()
    {
        PlayerLoop.RunFrame(FrameStep);
    }

    static void Show()
    {
        Console.WriteLine("volume: " + Number(AudioListener.volume));

        foreach (GameObject root in PlayerLoop.Roots)
        {
            Print(root, "");
        }
    }

    static void Print(GameObject gameObject, string indent)
    {
        // An inactive object and its whole subtree are left out, which matches Find skipping
        // objects under an inactive parent.
        if (!gameObject.activeSelf)
        {
            return;
        }

        string line = indent + gameObject.name;
        TMP_Text text = gameObject.GetComponent<TMP_Text>();
        TMP_InputField input = gameObject.GetComponent<TMP_InputField>();
        Image image = gameObject.GetComponent<Image>();
        Slider slider = gameObject.GetComponent<Slider>();
        Light light = gameObject.GetComponent<Light>();
        BadTVEffect badTV = gameObject.GetComponent<BadTVEffect>();
        Quaternion rotation = gameObject.transform.localRotation;

        if (text != null)
        {
            // Newlines are escaped so each object stays on one output line; white text omits its
            // colour.
            line += " \"" + text.text.Replace("\n", "\\n") + "\"" + (text.color.Equals(Color.white) ? "" : " colour " + text.color);
        }

        if (input != null)
        {
            line += " input \"" + input.text + "\"";
        }

        if (image != null)
        {
            // A disabled image prints only "image hidden"; an enabled one prints its alpha and,
            // when it has a sprite, the sprite's name.
            line += image.enabled ? " alpha " + Number(image.color.a) + (image.sprite == null ? "" : " sprite " + image.sprite.name) : " image hidden";
        }

        if (slider != null)
        {
            line += " value " + Number(slider.value);
        }

        if (light != null)
        {
            line += " intensity " + Number(light.intensity);
        }

        // A w near ±1 means almost no rotation, which prints nothing; a 90° turn about y has w ≈
        // 0.707 and prints.
        if (Math.Abs(rotation.w) < 0.99999f)
        {
            line += " rotation " + rotation.eulerAngles;
        }

        if (badTV != null && badTV.on)
        {
            line += " bad TV on";
        }

        Console.WriteLine(line);

        // Each level of children is indented two more spaces.
        foreach (GameObject child in Children(gameObject))
        {
            Print(child, indent + "  ");
        }
    }

    static string Number(float value)
    {
        // At most two decimals, none for whole values, with a dot under any locale: 1 prints "1",
        // 0.333 prints "0.33".
        return value.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
