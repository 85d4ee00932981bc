/*
 * Exercises the options menu through the text commands the console host reads, then checks the
 * labels, buttons, audio sources, screen and settings that result. The constructor writes back
 * every writable public static property of LocalData, ThemesData and Screen as captured before the
 * first test, sends Console output to a StringWriter, builds a fresh scene, runs its frames and
 * opens the menu, so each test starts alike with the menu showing. Click runs a command and then
 * the frames, once per repetition, and fails on a refused command. The last two tests check theme
 * choice directly and the refusal of bad input.
 */
using Puzzles;
using Storage;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UI.Options;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The tests share static state: the settings, the themes, the screen and the engine's clock
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class OptionsMenuTests
{
    /// <summary>
    /// Read once, before the first test, so the constructor can undo whatever an earlier test set.
    /// CanWrite also holds for Screen.width and height, whose setters are private, and reflection
    /// restores them too. Screen.resolutions comes back as well, because the test that changes it
    /// assigns a new array rather than editing the shared one.
    /// </summary>
    private static readonly (PropertyInfo, object)[] startValues = new[] { typeof(LocalData), typeof(ThemesData), typeof(Screen) }
        .SelectMany(type => type.GetProperties(BindingFlags.Public | BindingFlags.Static)).Where(property => property.CanWrite)
        .Select(property => (property, property.GetValue(null))).ToArray();
    /// <summary>
    /// Collects all Console output once the constructor redirects it, including the line each
    /// played sound prints, so tests read the last sound from its end.
    /// </summary>
    private readonly StringWriter speaker = new StringWriter();
    private readonly OptionsScene scene;

    public OptionsMenuTests()
    {
        foreach ((PropertyInfo property, object value) in startValues)
            property.SetValue(null, value);
        Console.SetOut(speaker);
        scene = new OptionsScene();
        scene.RunFrames();
        Click("ToggleOptionsMenu");
    }

    private void Click(string command, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            // The command is the assert's message, so a refused command is named in the failure.
            Assert.True(scene.Run(command), command);
            // Frames run after each repetition rather than once at the end, so each click acts on
            // the state the previous one left.
            scene.RunFrames();
        }
    }

    private TextMeshProUGUI Text(string field) => scene.Element<TextMeshProUGUI>(field);

    private bool Enabled(string button) => scene.Element<Button>(button).interactable;

    #region Jobs
    [Fact]
    public void OpeningTheMenuShowsEveryLabelAndTheCurrentValues()
    {
        Click("ToggleOptionsMenu");
        LocalData.AutoMouseDrag = false;
        scene.RunFrames();
        // Still On: a hidden menu does not pick up the change, even after frames run.
        Assert.Equal("On", Text("autoMouseDragText").text);

        // Run without frames afterwards, so the new value must be shown the moment the menu opens.
        Assert.True(scene.Run("ToggleOptionsMenu"));
        Assert.True(scene.Script<OptionsMenuManager>().IsOptionsMenuVisible);
        Assert.Equal("Off", Text("autoMouseDragText").text);
        Assert.Equal(new[] { "Back", "Music volume", "Maximum cell size", "Display mode", "Theme swap interval", "Edit" },
            new[] { "backButtonLabel", "musicVolumeLabel", "maximumCellSizeLabel", "displayModeLabel", "themeSwapIntervalLabel", "colorThemeEditButtonText" }.Select(field => Text(field).text));
        Assert.Equal(new[] { "80%", "7", "Fullscreen", "1920 x 1080", "Light", "Off", "Off" },
            new[] { "effectsVolumeText", "maximumCellSizeText", "displayModeText", "resolutionText", "colorThemeText", "alternateThemeText", "themeSwapIntervalText" }.Select(field => Text(field).text));
    }

    [Fact]
    public void DisplayButtonSwitchesBetweenWindowedAndFullscreen()
    {
        Click("OnClickDisplayButton");
        Assert.False(Screen.fullScreen);
        Assert.Equal("Windowed", Text("displayModeText").text);
        Click("OnClickDisplayButton");
        Assert.True(Screen.fullScreen);
        Assert.Equal("Fullscreen", Text("displayModeText").text);
    }

    [Fact]
    public void ResolutionButtonsWrapRoundTheScreensResolutionsInTheSameMode()
    {
        // Windowed first, to show that stepping keeps the display mode. With 1280, 1600 and 1920
        // wide, forward from 1920 (index 2) gives (2 + 1) % 3 = 0, 1280; back gives (0 + 2) % 3 =
        // 2, 1920; back again gives (2 + 2) % 3 = 1, 1600, still windowed.
        Click("OnClickDisplayButton");
        Click("OnClickResolutionButton true");
        Assert.Equal("1280 x 720", Text("resolutionText").text);
        Click("OnClickResolutionButton false");
        Assert.Equal("1920 x 1080", Text("resolutionText").text);
        Click("OnClickResolutionButton false");
        Assert.Equal((1600, 900, false), (Screen.width, Screen.height, Screen.fullScreen));

        // Now 1280, 1280, 1600, 1600, 1920, 1920: forward from 1600 starts at its last copy, (3 +
        // 1) % 6 = 4, reaching 1920, and back starts at 1920's first copy, (4 + 5) % 6 = 3,
        // reaching 1600; starting forward from the first copy would land on 1600 again.
        Screen.resolutions = Screen.resolutions.SelectMany(size => new[] { size, size }).ToArray(); // each size at two refresh rates
        Click("OnClickResolutionButton true");
        Assert.Equal("1920 x 1080", Text("resolutionText").text);
        Click("OnClickResolutionButton false");
        Assert.Equal("1600 x 900", Text("resolutionText").text);
    }

    [Theory]
    [InlineData("Music")]
    [InlineData("Effects")]
    public void VolumeButtonsStepByTenPercentAndStopAtTheEnds(string sound)
    {
        string field = sound.ToLowerInvariant();
        Click($"OnClick{sound}VolumeButton false");
        Assert.Equal("70%", Text(field + "VolumeText").text);
        Assert.Equal(0.7f, scene.Element<AudioSource>(field + "Source").volume, 3);
        // The expected line uses the effects source's volume after the click, 0.8 in the music
        // case and 0.7 in the effects case, so the click sound plays with the new volume already
        // set.
        Assert.EndsWith($"♪ optionsRegularButtonSound at volume {scene.Element<AudioSource>("effectsSource").volume:0.##}", speaker.ToString().TrimEnd());

        // From 70%, seven steps reach 0% and the eighth shows that the volume stops there.
        Click($"OnClick{sound}VolumeButton false", 8);
        Assert.Equal("0%", Text(field + "VolumeText").text);
        Assert.False(Enabled(field + "VolumeDecreaseButton"));
        Assert.False(Enabled(field + "MuteButton"));

        Click($"OnClick{sound}VolumeButton true", 11);
        Assert.Equal("100%", Text(field + "VolumeText").text);
        Assert.False(Enabled(field + "VolumeIncreaseButton"));
        Assert.Equal(1f, scene.Element<AudioSource>(field + "Source").volume, 3);
    }

    [Theory]
    [InlineData("Music")]
    [InlineData("Effects")]
    public void MuteButtonMutesUntilAVolumeButtonIsClicked(string sound)
    {
        string field = sound.ToLowerInvariant();
        Click($"OnClick{sound}MuteButton");
        Assert.Equal("Muted", Text(field + "VolumeText").text);
        Assert.True(scene.Element<AudioSource>(field + "Source").mute);
        Assert.Equal(sound == "Effects", speaker.ToString().TrimEnd().EndsWith("(muted)"));

        // The first volume click after muting only unmutes: the level stays at the 80% it had
        // instead of rising to 90%.
        Click($"OnClick{sound}VolumeButton true");
        Assert.Equal("80%", Text(field + "VolumeText").text);
        Assert.False(scene.Element<AudioSource>(field + "Source").mute);
    }

    [Fact]
    public void MaximumCellSizeButtonsStepFromOneToTen()
    {
        Click("OnClickMaxCellSizeButton true", 3);
        Assert.Equal("10", Text("maximumCellSizeText").text);
        Assert.False(Enabled("maximumCellSizeIncreaseButton"));
        // A maximum cell size of 10 gives a camera minimum size of 5, and a size of 1 below gives
        // 11, so smaller cells mean a larger camera size.
        Assert.Equal(5f, LocalData.CameraMinSize, 3);

        Click("OnClickMaxCellSizeButton false", 9);
        Assert.Equal("1", Text("maximumCellSizeText").text);
        Assert.False(Enabled("maximumCellSizeDecreaseButton"));
        Assert.True(Enabled("maximumCellSizeIncreaseButton"));
        Assert.Equal(11f, LocalData.CameraMinSize, 3);
    }

    [Fact]
    public void AutoMouseDragButtonSwitchesItOffAndOn()
    {
        Click("OnClickAutoMouseDragButton");
        Assert.False(LocalData.AutoMouseDrag);
        Assert.Equal("Off", Text("autoMouseDragText").text);
        Click("OnClickAutoMouseDragButton");
        Assert.Equal("On", Text("autoMouseDragText").text);
    }

    [Fact]
    public void ColorThemeButtonsWrapRoundAndEditOnlyCustomThemes()
    {
        // Backward from Light wraps to the last theme, (0 + 3) % 4 = 3, Custom2, shown as Custom
        // 2, whose edit button is enabled.
        Click("OnClickColorThemeChange false");
        Assert.Equal("Custom2", ThemesData.ColorTheme);
        Assert.Equal("Custom 2", Text("colorThemeText").text);
        Assert.True(Enabled("colorThemeEditButton"));

        Click("OnClickColorThemeChange true", 2);
        Assert.Equal("Dark", Text("colorThemeText").text);
        Assert.False(Enabled("colorThemeEditButton"));
    }

    [Fact]
    public void AlternateThemeButtonsChooseTheAlternateThemeWhileSwapping()
    {
        Click("OnClickThemeSwapIntervalChange true");
        Click("OnClickAlternateThemeChange true");
        Assert.Equal("Custom1", ThemesData.AlternateColorTheme);
        Assert.Equal("Custom 1", Text("alternateThemeText").text);
        Assert.True(Enabled("alternateThemeEditButton"));

        Click("OnClickThemeSwapIntervalChange false");
        Assert.Equal("Off", Text("alternateThemeText").text);
        Assert.False(Enabled("alternateThemeEditButton"));
    }

    [Fact]
    public void SwapIntervalWrapsAndTheIndicatorMarksTheCurrentPuzzlesTheme()
    {
        // While swapping is off, the alternate theme's text takes the button's disabled colour and
        // its group takes no input.
        Assert.Equal(ColorBlock.defaultColorBlock.disabledColor, Text("alternateThemeText").color);
        Assert.False(scene.Element<CanvasGroup>("alternateThemeCanvasGroup").interactable);

        Click("OnClickThemeSwapIntervalChange true");
        Assert.Equal("Every puzzle", Text("themeSwapIntervalText").text);
        Assert.Equal("Dark", ThemesData.AlternateColorTheme);
        Assert.Equal(Color.white, Text("alternateThemeText").color);
        Assert.True(scene.Element<CanvasGroup>("alternateThemeCanvasGroup").interactable);

        // With swapping every puzzle, puzzle 1 falls in an odd block, 1 / 1 = 1, so the alternate
        // theme's indicator shows.
        Click("CurrentPuzzleIndex 1");
        Assert.True(Text("alternateThemeActivationIndicator").enabled);
        Assert.False(Text("colorThemeActivationIndicator").enabled);

        // Stepping down from every puzzle goes to Off and then wraps to the largest interval, 20
        // puzzles; stepping up from there wraps back to Off.
        Click("OnClickThemeSwapIntervalChange false", 2);
        Assert.Equal("Every 20 puzzles", Text("themeSwapIntervalText").text);
        Click("OnClickThemeSwapIntervalChange true");
        Assert.Equal("Off", Text("themeSwapIntervalText").text);
        Assert.True(Text("colorThemeActivationIndicator").enabled);
    }

    [Fact]
    public void ReleasingAThemeButtonReloadsTheGraphicsInTheCurrentPuzzlesTheme()
    {
        PuzzleLoader loader = scene.Script<PuzzleLoader>();
        Click("CurrentPuzzleIndex 1");
        Click("OnClickThemeSwapIntervalChange true");
        Assert.Equal("Light", loader.LoadedColorThemeID);

        // Releasing the button reloads: puzzle 1 with swapping every puzzle uses the alternate
        // theme, now Dark, and the menu text takes that theme's menu colour.
        Click("OnEndClickOnPotentialThemeChangingButton");
        Assert.Equal("Dark", loader.LoadedColorThemeID);
        Assert.Equal(ThemesData.GetColorConfig("Dark").MenuUIColor, Text("colorThemeEditButtonText").color);
    }

    [Fact]
    public void EditButtonFadesTheColorEditorInAndOut()
    {
        GameObject editor = scene.Element<RectTransform>("colorEditorTransform").gameObject;
        Click("OnClickColorThemeChange false");
        Click("OnClickEditTheme false");
        Assert.True(editor.activeSelf);
        Assert.Equal(1f, scene.Element<CanvasGroup>("colorEditorCanvasGroup").alpha);
        Assert.Equal(620f, scene.Element<ScrollRect>("optionsScrollRect").content.anchoredPosition.y, 1);
        Assert.True(scene.Element<Image>("colorThemeEditButtonImage").fillCenter);
        Assert.Equal("Custom 2", Text("themeNameText").text);

        Click("OnClickEditTheme false");
        Assert.False(editor.activeSelf);
        Assert.Equal(0f, scene.Element<CanvasGroup>("colorEditorCanvasGroup").alpha);
        Assert.False(scene.Element<Image>("colorThemeEditButtonImage").fillCenter);

        // Reopened, the editor then closes when the theme changes from Custom2 to the built-in
        // Light, with no further edit click.
        Click("OnClickEditTheme false");
        Click("OnClickColorThemeChange true");
        Assert.False(editor.activeSelf);
    }
    #endregion

    #region Rules
    [Fact]
    public void PuzzlesTakeTheThemesInTurnsOnlyWhileSwapping()
    {
        ThemesData.AlternateColorTheme = "Dark";
        Assert.Equal("Light", ThemesData.GetThemeForPuzzle(3));

        ThemesData.ThemeSwapInterval = 3;
        // With an interval of 3, puzzles 2, 3, 5 and 6 fall in blocks 0, 1, 1 and 2; only odd
        // blocks take the alternate theme.
        Assert.Equal(new[] { "Light", "Dark", "Dark", "Light" }, new[] { 2, 3, 5, 6 }.Select(ThemesData.GetThemeForPuzzle));
    }

    [Fact]
    public void UnknownCommandsAndArgumentsAreRefused()
    {
        Assert.False(scene.Run("Jump"));
        Assert.False(scene.Run("OnClickMusicVolumeButton loud"));
        Assert.Equal("80%", Text("musicVolumeText").text);
    }
    #endregion
}
