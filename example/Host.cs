// The engine's part at the start: registers the two scenes, opens the menu and plays typed commands, one
// a line. What the scripts log and each sound that starts is printed as it comes; `show` prints what
// the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.Video;

public class Host
{
    private readonly TextWriter _output;
    /// <summary>
    /// One Assets instance serves both scene builders, so every scene load reuses the same mixer,
    /// clips and databases.
    /// </summary>
    private readonly Assets _assets = Engine.MakeAsset(() => new Assets());

    public Host(TextWriter output)
    {
        _output = output;
        // The engine is given the same writer, so what it writes mixes in order with this class's
        // own lines.
        Engine.Output = output;
    }

    public void Start()
    {
        // Scenes are registered as builders keyed by build index and called with the shared
        // assets. Starting index 0 opens the menu.
        Engine.RegisterScene(0, () => Scenes.Menu(_assets));
        Engine.RegisterScene(1, () => Scenes.Game(_assets));
        Engine.Start(0);
    }

    public void Execute(string line)
    {
        // Empty entries are dropped, so extra spaces don't matter. A blank line or one starting
        // with # is skipped silently and prints no error.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return;
        // A missing argument raises IndexOutOfRangeException and a malformed number raises
        // FormatException. Both are swallowed here and end at the Unknown command line, as does
        // any verb or when-guard that no case matches.
        try
        {
            switch (words[0])
            {
                case "wait":
                    // Seconds become frames at 60 per second and are rounded: wait 1.5 gives 90
                    // steps, wait 0.01 rounds 0.6 up to 1 step, and wait 0 gives none. Stepping
                    // stops as soon as a quit is requested.
                    for (var frame = 0; frame < Math.Round(Number(words[1]) * 60) && !Engine.QuitRequested; frame++)
                        Engine.Step();
                    return;
                case "click":
                    // Control has already printed a line when the button is missing, so in that
                    // case nothing is played and no frame passes.
                    if (Control<Button>(words[1]) is { } button)
                        Play(button.onClick.Invoke);
                    return;
                case "slide":
                    // The number is parsed before the lookup, so a bad value is reported as an
                    // unknown command even when the slider is missing.
                    var value = Number(words[2]);
                    if (Control<Slider>(words[1]) is { } slider)
                        Play(() => slider.value = value);
                    return;
                case "pick":
                    var index = int.Parse(words[2], CultureInfo.InvariantCulture);
                    if (Control<Dropdown>(words[1]) is { } dropdown)
                        Play(() => dropdown.value = index);
                    return;
                // Only on and off match this case. Any other third word falls out of the switch
                // and is reported as unknown.
                case "toggle" when words[2] == "on" || words[2] == "off":
                    if (Control<Toggle>(words[1]) is { } toggle)
                        Play(() => toggle.isOn = words[2] == "on");
                    return;
                case "mouse":
                    // The vertical amount is optional: mouse 5 moves by (5, 0).
                    Play(() => Mouse.current.Move(new Vector2(Number(words[1]), words.Length > 2 ? Number(words[2]) : 0f)));
                    return;
                case "key" when words[1] == "escape":
                    Play(Keyboard.current.PressEscape);
                    return;
                case "show":
                    Show();
                    return;
            }
        }
        catch (Exception exception) when (exception is IndexOutOfRangeException || exception is FormatException)
        {
        }
        _output.WriteLine($"Unknown command: {line.Trim()}");
    }

    /// <summary>
    /// Does what the player does, then plays the frame it happens in.
    /// </summary>
    private static void Play(Action input)
    {
        // The frame is skipped when the input itself requested a quit, for example by an exit
        // button, so nothing runs after quitting.
        input();
        if (!Engine.QuitRequested)
            Engine.Step();
    }

    /// <summary>
    /// The control of that name on screen; null, and a line saying so, when there is none.
    /// </summary>
    private T Control<T>(string name) where T : Component
    {
        // Scene roots are searched before DontDestroyOnLoad roots, through active branches only.
        // The first object with the name that also carries T wins, and a same-named object without
        // T is passed over.
        var control = Engine.Roots(false).Concat(Engine.Roots(true)).SelectMany(Shown)
            .Where(gameObject => gameObject.name == name).Select(gameObject => gameObject.GetComponent<T>()).FirstOrDefault(found => found != null);
        if (control == null)
            _output.WriteLine($"No {typeof(T).Name.ToLowerInvariant()} {name} on screen");
        return control;
    }

    /// <summary>
    /// Only activeSelf is checked, so an inactive object hides its whole subtree even where its
    /// children are active themselves, matching what Print lists.
    /// </summary>
    private static IEnumerable<GameObject> Shown(GameObject gameObject) =>
        gameObject.activeSelf
            ? new[] { gameObject }.Concat(Enumerable.Range(0, gameObject.transform.childCount).SelectMany(i => Shown(gameObject.transform.GetChild(i).gameObject)))
            : Enumerable.Empty<GameObject>();

    private void Show()
    {
        _output.WriteLine($"Scene {Engine.ActiveScene}:");
        foreach (var root in Engine.Roots(false))
            Print(root, "  ");
        _output.WriteLine("DontDestroyOnLoad:");
        foreach (var root in Engine.Roots(true))
            Print(root, "  ");
        // A parameter the mixer can't read is printed by name alone, with no level.
        var levels = Assets.MixerParameters.Select(name => _assets.Mixer.GetFloat(name, out var level) ? $"{name} {Text(level)} dB" : name);
        _output.WriteLine($"Cursor {(Cursor.visible ? "visible" : "hidden")}, {Cursor.lockState}, at {Mouse.current.position.ReadValue()}; time scale {Text(Time.timeScale)}; " +
                          $"screen {Screen.width}x{Screen.height} {(Screen.fullScreen ? "fullscreen" : "windowed")}; mixer {string.Join(", ", levels)}");
    }

    private void Print(GameObject gameObject, string indent)
    {
        // The same pruning as Shown applies, so show lists exactly the objects that the click,
        // slide, pick and toggle commands can reach.
        if (!gameObject.activeSelf)
            return;
        _output.WriteLine(indent + string.Join(" ", new[] { gameObject.name }.Concat(Seen(gameObject))));
        for (var i = 0; i < gameObject.transform.childCount; i++)
            Print(gameObject.transform.GetChild(i).gameObject, indent + "  ");
    }

    /// <summary>
    /// What a player sees of an object: where its sprite stands, how far it has slid, turned, grown or
    /// faded, its text, and the state of a control.
    /// </summary>
    private static IEnumerable<string> Seen(GameObject gameObject)
    {
        var transform = gameObject.transform;
        if (gameObject.GetComponent<SpriteRenderer>() is { } sprite)
            yield return sprite.enabled ? $"sprite {sprite.sprite?.name} at {(Vector2)transform.position}{(sprite.sortingOrder != 0 ? $" order {sprite.sortingOrder}" : "")}" : "hidden";
        // Values are compared by their printed text, so anything that prints the same as zero
        // counts as zero and is left out.
        if (transform is RectTransform rect && rect.anchoredPosition.ToString() != Vector2.zero.ToString())
            yield return $"at {rect.anchoredPosition}";
        var euler = transform.localEulerAngles;
        // The angles are mapped to -180 to 180 so that small turns print signed, for example 350
        // becomes -10.
        var turned = new Vector3(Angle(euler.x), Angle(euler.y), Angle(euler.z));
        if (turned.ToString() != Vector3.zero.ToString())
            yield return $"turned {turned}";
        if (transform.localScale.ToString() != Vector3.one.ToString())
            yield return $"scale {transform.localScale}";
        if (gameObject.GetComponent<TMP_Text>() is { } label)
            yield return $"\"{label.text}\"" + ((label.color.r, label.color.g, label.color.b) != (1f, 1f, 1f) ? $" color ({Text(label.color.r)}, {Text(label.color.g)}, {Text(label.color.b)})" : "");
        else if (gameObject.GetComponent<Graphic>() is { } graphic && graphic.color.a < 1f)
            yield return $"alpha {Text(graphic.color.a)}";
        if (gameObject.GetComponent<CanvasGroup>() is { } group && group.alpha != 1f)
            yield return $"alpha {Text(group.alpha)}";
        if (gameObject.GetComponent<Button>() != null)
            yield return "[button]";
        if (gameObject.GetComponent<Slider>() is { } slider)
            yield return $"[slider {Text(slider.value)}]";
        if (gameObject.GetComponent<Toggle>() is { } toggle)
            yield return $"[toggle {(toggle.isOn ? "on" : "off")}]";
        if (gameObject.GetComponent<Dropdown>() is { } dropdown)
            yield return $"[dropdown {(dropdown.options.Count > 0 ? dropdown.options[dropdown.value].text : "")} of {dropdown.options.Count}]";
        if (gameObject.GetComponent<VideoPlayer>() is { isPlaying: true } video)
            yield return $"video playing {Text((float)video.time)} of {Text((float)video.clip.length)} s";
    }

    /// <summary>
    /// 270 gives -90. 180 itself stays 180, because only values above it are shifted.
    /// </summary>
    private static float Angle(float degrees) => degrees > 180f ? degrees - 360f : degrees;

    /// <summary>
    /// Uses at most two decimals with a culture-independent point: 0.456 gives 0.46 and 2 gives 2.
    /// </summary>
    private static string Text(float number) => number.ToString("0.##", CultureInfo.InvariantCulture);

    private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);
}
