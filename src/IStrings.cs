/*
 * Declares the texts one interface language must supply: fixed labels read as properties, plus
 * methods that build the resolution, theme swap interval and colour theme name texts from their
 * values; Strings.Current holds the implementation in use.
 */
namespace General
{
    /// <summary>
    /// The texts of the user interface in one language.
    /// </summary>
    public interface IStrings
    {
        string BackButtonLabel { get; }
        string CreditsButtonLabel { get; }
        string MusicVolumeLabel { get; }
        string EffectsVolumeLabel { get; }
        string AutoMouseDraggingLabel { get; }
        string MaximumCellSizeLabel { get; }
        string DisplayModeLabel { get; }
        string ResolutionLabel { get; }
        string ColorThemeLabel { get; }
        string EditThemeLabel { get; }
        string AlternateThemeLabel { get; }
        string ThemeSwapIntervalLabel { get; }
        string OnText { get; }
        string OffText { get; }
        string FullscreenModeText { get; }
        string WindowedModeText { get; }
        string SoundMutedLabel { get; }

        string GetResolutionDescription(int width, int height);
        /// <summary>
        /// Takes the interval as ThemesData stores it, where 0 means off.
        /// </summary>
        string GetThemeSwapIntervalText(int themeSwapInterval);
        string GetColorThemeName(string themeID);
    }
}
