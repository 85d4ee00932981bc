using Puzzles;
using System;
using UnityEngine;

namespace Storage
{
    /// <summary>
    /// The colour themes, and which of them the player chose.
    /// </summary>
    public static class ThemesData
    {
        private const int builtInThemeCount = 2;
        private static readonly string[] themeIDs = { "Light", "Dark", "Custom1", "Custom2" };
        private static readonly ColorConfig[] themeColors =
        {
            new ColorConfig(new Color(0.95f, 0.95f, 0.95f), new Color(0.15f, 0.15f, 0.2f)),
            new ColorConfig(new Color(0.1f, 0.1f, 0.12f), new Color(0.9f, 0.9f, 0.85f)),
            new ColorConfig(new Color(0.05f, 0.2f, 0.35f), new Color(0.6f, 0.9f, 1f)),
            new ColorConfig(new Color(0.2f, 0.3f, 0.15f), new Color(1f, 0.85f, 0.5f)),
        };

        public static string ColorTheme { get; set; } = "Light";
        public static string AlternateColorTheme { get; set; } = "Light";

        /// <summary>
        /// After how many puzzles the colour theme and the alternate theme take turns; 0 is off.
        /// </summary>
        public static int ThemeSwapInterval { get; set; }

        /// <summary>
        /// The index of the custom theme with the given ID, or -1 for a built-in theme.
        /// </summary>
        public static int GetCustomThemeIndex(string themeID) => Math.Max(-1, Array.IndexOf(themeIDs, themeID) - builtInThemeCount);

        public static ColorConfig GetColorConfig(string themeID) => themeColors[Array.IndexOf(themeIDs, themeID)];

        /// <summary>
        /// The theme after or before the given one, wrapping round, passing over <paramref name="skippedThemeID"/> (none when null).
        /// </summary>
        public static string GetNextColorThemeID(string themeID, bool forward, string skippedThemeID)
        {
            int index = Array.IndexOf(themeIDs, themeID);
            do
                index = (index + (forward ? 1 : themeIDs.Length - 1)) % themeIDs.Length;
            while (themeIDs[index] == skippedThemeID);
            return themeIDs[index];
        }

        public static bool ShouldUseAlternateThemeForPuzzle(int puzzleIndex) => ThemeSwapInterval > 0 && puzzleIndex / ThemeSwapInterval % 2 == 1;

        public static string GetThemeForPuzzle(int puzzleIndex) => ShouldUseAlternateThemeForPuzzle(puzzleIndex) ? AlternateColorTheme : ColorTheme;
    }
}
