using Player;
using Storage;
using UnityEngine;

namespace Puzzles
{
    /// <summary>
    /// Component that loads the graphics of the current puzzle in its colour theme.
    /// </summary>
    public class PuzzleLoader : MonoBehaviour
    {
        [SerializeField] private PlayManager playManager = default;

        public string LoadedColorThemeID { get; private set; }
        public ColorConfig ColorConfig { get; private set; }

        private void Awake() => LoadGraphics();

        public void LoadGraphics()
        {
            LoadedColorThemeID = ThemesData.GetThemeForPuzzle(playManager.CurrentPuzzleIndex);
            ColorConfig = ThemesData.GetColorConfig(LoadedColorThemeID);
        }
    }
}
