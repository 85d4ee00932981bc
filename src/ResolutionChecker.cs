using System;
using UnityEngine;

namespace General
{
    /// <summary>
    /// Component that switches the screen's display mode and resolution.
    /// </summary>
    public class ResolutionChecker : MonoBehaviour
    {
        public void ToggleFullscreen() => Screen.fullScreen = !Screen.fullScreen;

        /// <summary>
        /// Moves to the next or the previous of the screen's resolutions, wrapping round, in the same display mode.
        /// </summary>
        public void SwitchResolution(bool advance)
        {
            Resolution[] resolutions = Screen.resolutions;
            Predicate<Resolution> current = resolution => resolution.width == Screen.width && resolution.height == Screen.height;
            // Advancing starts from the last entry of the current size and going back from the
            // first, so the step passes the other entries of that size.
            int index = advance ? Array.FindLastIndex(resolutions, current) : Array.FindIndex(resolutions, current); // a size may be listed at several refresh rates
            // Adding Length - 1 steps back one with no negative remainder: from index 0 of 3
            // entries, (0 + 2) % 3 gives 2, the last.
            Resolution next = resolutions[(index + (advance ? 1 : resolutions.Length - 1)) % resolutions.Length];
            Screen.SetResolution(next.width, next.height, Screen.fullScreen);
        }
    }
}
