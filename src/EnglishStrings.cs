/*
 * Supplies the English interface texts behind IStrings: fixed labels as constant properties, and
 * three methods that build texts from numbers or theme IDs.
 */
using Storage;

namespace General
{
    /// <summary>
    /// The texts of the user interface in English.
    /// </summary>
    public class EnglishStrings : IStrings
    {
        public string BackButtonLabel => "Back";
        public string CreditsButtonLabel => "Credits";
        public string MusicVolumeLabel => "Music volume";
        public string EffectsVolumeLabel => "Effects volume";
        public string AutoMouseDraggingLabel => "Auto mouse dragging";
        public string MaximumCellSizeLabel => "Maximum cell size";
        public string DisplayModeLabel => "Display mode";
        public string ResolutionLabel => "Resolution";
        public string ColorThemeLabel => "Color theme";
        public string EditThemeLabel => "Edit";
        public string AlternateThemeLabel => "Alternate theme";
        public string ThemeSwapIntervalLabel => "Theme swap interval";
        public string OnText => "On";
        public string OffText => "Off";
        public string FullscreenModeText => "Fullscreen";
        public string WindowedModeText => "Windowed";
        public string SoundMutedLabel => "Muted";

        public string GetResolutionDescription(int width, int height) => $"{width} x {height}";

        /// <summary>
        /// Any value below 1 is off: 0 gives "Off", 1 gives "Every puzzle", 3 gives "Every 3
        /// puzzles".
        /// </summary>
        public string GetThemeSwapIntervalText(int themeSwapInterval)
            => themeSwapInterval < 1 ? OffText : themeSwapInterval == 1 ? "Every puzzle" : $"Every {themeSwapInterval} puzzles";

        /// <summary>
        /// Built-in themes keep their ID as name. Other IDs are numbered from the custom index plus
        /// one: "Custom2" (index 3 - 2 = 1) becomes "Custom 2", and an unknown ID, clamped to -1,
        /// becomes "Custom 0".
        /// </summary>
        public string GetColorThemeName(string themeID) => themeID switch
        {
            "Light" => "Light",
            "Dark" => "Dark",
            _ => $"Custom {ThemesData.GetCustomThemeIndex(themeID) + 1}",
        };
    }
}
