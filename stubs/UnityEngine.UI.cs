// Stand-in for Unity's UI package (UnityEngine.UI), not the package itself: only the members that the game's scripts call.
namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor;
        public Color disabledColor;
        public float fadeDuration;

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = Color.white,
            disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
            fadeDuration = 0.1f,
        };
    }

    /// <summary>
    /// Unlike Unity's, this Button is no MonoBehaviour, so the engine never wakes or updates it.
    /// </summary>
    public class Button : Behaviour
    {
        public bool interactable = true;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
    }

    public class Image : Behaviour
    {
        public bool fillCenter = true;
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public RectTransform viewport;
    }

    public class VerticalLayoutGroup : Behaviour
    {
        public RectOffset padding = new RectOffset();
        public float spacing;
    }
}
