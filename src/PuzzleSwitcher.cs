using UnityEngine;

namespace Puzzles
{
    /// <summary>
    /// Component that switches between the puzzles' graphics.
    /// </summary>
    public class PuzzleSwitcher : MonoBehaviour
    {
        [SerializeField] private PuzzleLoader puzzleLoader = default;

        public void ReloadPuzzleGraphics() => puzzleLoader.LoadGraphics();
    }
}
