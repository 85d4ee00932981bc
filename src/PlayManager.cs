using UnityEngine;

namespace Player
{
    /// <summary>
    /// Component that keeps track of the puzzle being played.
    /// </summary>
    public class PlayManager : MonoBehaviour
    {
        public int CurrentPuzzleIndex { get; set; }
    }
}
