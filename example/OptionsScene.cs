/*
 * Builds the options menu as a scene of game scripts whose serialized fields are filled by
 * reflection, then drives it from text. Script creates each script once and fills its
 * [SerializeField] reference fields, recursing into other scripts of the same assembly and
 * creating a named element for any other type. Both are cached, so each script type and each field
 * name gets a single object. Run turns a command into a method or setter call, RunFrames lets the
 * resulting coroutines finish, and Print reads the fields back to describe the screen.
 */
using Puzzles;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UI.Options;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The options menu's scene, built as Unity's scene loading would build it: one object of each game script, one element for each
/// field that names a UI element, every [SerializeField] field filled. Takes typed commands as clicks, and prints the screen.
/// </summary>
public class OptionsScene
{
    /// <summary>
    /// Only non-public instance fields are filled by Script and listed by Print; public fields are
    /// left alone.
    /// </summary>
    private const BindingFlags fieldFlags = BindingFlags.Instance | BindingFlags.NonPublic;
    private readonly Dictionary<Type, MonoBehaviour> scripts = new Dictionary<Type, MonoBehaviour>();
    /// <summary>
    /// Keyed by field name alone, so same-named fields in different scripts receive the same
    /// object, made with the type of the field met first.
    /// </summary>
    private readonly Dictionary<string, object> elements = new Dictionary<string, object>();

    public OptionsScene()
    {
        // Clears the engine's component and coroutine lists and resets frame count and time, so
        // nothing from an earlier scene runs on this one's frames.
        Engine.NewScene();
        // Building the handler fills every script and element reachable through its fields. Each
        // name looked up below must be among them, since Element indexes the dictionary and throws
        // KeyNotFoundException otherwise.
        Script<OptionButtonsHandler>();

        // The options content: the last buttons, then the colour editor, in a viewport that shows part of them
        ScrollRect scrollRect = Element<ScrollRect>("optionsScrollRect");
        scrollRect.content = (RectTransform)new GameObject("optionsContent").transform;
        scrollRect.viewport = (RectTransform)new GameObject("optionsViewport").transform;
        scrollRect.viewport.rect = new Rect(0f, 0f, 600f, 800f);
        Element<VerticalLayoutGroup>("optionsContentLayout").padding.bottom = 20;
        Element<RectTransform>("lastTransformBeforeColorEditor").offsetMin = new Vector2(0f, -900f);
        Element<RectTransform>("colorEditorTransform").offsetMin = new Vector2(0f, -1400f);
        Element<RectTransform>("lastTransformBeforeColorEditor").SetParent(scrollRect.content);
        Element<RectTransform>("colorEditorTransform").SetParent(scrollRect.content);
        Element<TextMeshProUGUI>("colorThemeActivationIndicator").text = Element<TextMeshProUGUI>("alternateThemeActivationIndicator").text = "*";
    }

    public T Script<T>() where T : MonoBehaviour => (T)Script(typeof(T));

    /// <summary>
    /// The cast throws InvalidCastException when T does not match the object stored under that
    /// field name.
    /// </summary>
    public T Element<T>(string fieldName) => (T)elements[fieldName];

    /// <summary>
    /// Runs frames until no fade runs: until the coroutines have ended, and for longer than a text colour fades.
    /// </summary>
    public void RunFrames()
    {
        // At least 10 frames, which is 0.2 s of Time.time at 0.02 s each, then more while any
        // coroutine still runs; a coroutine that never ends keeps this looping.
        for (int frame = 0; frame < 10 || Engine.RunningCoroutines > 0; frame++)
            Engine.RunFrame();
    }

    /// <summary>
    /// Calls the public method of a game script that the command names, with the command's argument, as a button's On Click would.
    /// A property is set the same way. Returns false for an unknown command.
    /// </summary>
    public bool Run(string command)
    {
        // Repeated spaces give no empty words. A blank command would leave words empty and fail on
        // words[0], and the caller skips blank lines before calling.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Only public instance methods declared on the script's own type count, so DeclaringType
        // is a key of scripts below. A property matches through its set_ accessor:
        // "CurrentPuzzleIndex 3" finds set_CurrentPuzzleIndex with one parameter once a
        // PlayManager is in the scene. The first match in dictionary order wins.
        MethodInfo method = scripts.Values.SelectMany(script => script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            .FirstOrDefault(candidate => (candidate.Name == words[0] || candidate.Name == "set_" + words[0]) && candidate.GetParameters().Length == words.Length - 1);
        try
        {
            // Words are converted with the invariant culture, so "0.5" reads with a dot in every
            // locale. An unparsable word returns false; overflow or an exception from the invoked
            // method reaches the caller.
            method?.Invoke(scripts[method.DeclaringType], method.GetParameters().Select((parameter, i) => Convert.ChangeType(words[i + 1], parameter.ParameterType, CultureInfo.InvariantCulture)).ToArray());
            return method != null;
        }
        catch (FormatException)
        {
            return false;
        }
    }

    public void Print(TextWriter output)
    {
        OptionButtonsHandler handler = Script<OptionButtonsHandler>();
        if (Script<OptionsMenuManager>().IsOptionsMenuVisible)
        {
            output.WriteLine("== Options menu ==");
            foreach (FieldInfo field in handler.GetType().GetFields(fieldFlags))
            {
                // A null field, or one of any other type, falls to the discard arm and is not
                // printed; a text shows its colour only when it is not white.
                string shown = field.GetValue(handler) switch
                {
                    TextMeshProUGUI text => (text.enabled ? text.text : "(hidden)") + (text.color == Color.white ? "" : $" in {text.color}"),
                    Button button => button.interactable ? "enabled" : "disabled",
                    Image image => image.fillCenter ? "filled" : "outlined",
                    CanvasGroup group => $"alpha {group.alpha:0.##}, " + (group.interactable ? "interactable" : "not interactable"),
                    _ => null,
                };
                if (shown != null)
                    output.WriteLine($"{field.Name}: {shown}");
            }
            output.WriteLine("Colour editor: " + (Element<RectTransform>("colorEditorTransform").gameObject.activeSelf ? $"shown, editing {Element<TextMeshProUGUI>("themeNameText").text}" : "hidden"));
            output.WriteLine($"Scroll position: {Element<ScrollRect>("optionsScrollRect").content.anchoredPosition.y:0.#}");
        }
        else
        {
            output.WriteLine("== Options menu closed ==");
        }
        // Creates the loader here, with the PlayManager its field names, if no earlier script
        // reached them.
        PuzzleLoader loader = Script<PuzzleLoader>();
        output.WriteLine($"Loaded theme: {loader.LoadedColorThemeID}, background {loader.ColorConfig.BackgroundColor}, menu UI {loader.ColorConfig.MenuUIColor}");
        output.WriteLine($"Screen: {(Screen.fullScreen ? "fullscreen" : "windowed")} {Screen.width} x {Screen.height}");
        foreach (string source in new[] { "musicSource", "effectsSource" })
            output.WriteLine($"{source}: volume {Element<AudioSource>(source).volume:0.##}" + (Element<AudioSource>(source).mute ? ", muted" : ""));
        output.WriteLine();
    }

    private MonoBehaviour Script(Type type)
    {
        if (!scripts.TryGetValue(type, out MonoBehaviour script))
        {
            // Stored before its fields are filled, so a field leading back to a script still being
            // built resolves to the same object instead of recursing forever.
            scripts[type] = script = (MonoBehaviour)new GameObject(type.Name).AddComponent(type);
            foreach (FieldInfo field in type.GetFields(fieldFlags))
            {
                // Value-type fields keep their defaults; a reference type from the script's own
                // assembly is taken as another script, any other as an element.
                if (field.IsDefined(typeof(SerializeField)) && !field.FieldType.IsValueType)
                    field.SetValue(script, field.FieldType.Assembly == type.Assembly ? Script(field.FieldType) : Element(field));
            }
        }
        return script;
    }

    private object Element(FieldInfo field)
    {
        if (!elements.TryGetValue(field.Name, out object element))
        {
            GameObject gameObject = new GameObject(field.Name);
            // An AudioClip is made on its own and the new GameObject goes unused; a RectTransform
            // field gets the object's transform; other types are added as components.
            elements[field.Name] = element = field.FieldType == typeof(GameObject) ? gameObject
                : field.FieldType == typeof(AudioClip) ? new AudioClip { name = field.Name }
                : field.FieldType == typeof(RectTransform) ? gameObject.transform
                : gameObject.AddComponent(field.FieldType);
        }
        return element;
    }
}
