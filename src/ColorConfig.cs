using UnityEngine;

namespace Puzzles
{
    /// <summary>
    /// The colours of a colour theme.
    /// </summary>
    public class ColorConfig
    {
        public Color BackgroundColor { get; }
        public Color MenuUIColor { get; }

        public ColorConfig(Color backgroundColor, Color menuUIColor)
        {
            BackgroundColor = backgroundColor;
            MenuUIColor = menuUIColor;
        }
    }
}
