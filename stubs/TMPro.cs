// Stand-in for TextMeshPro (TMPro), not the package itself: a text element holds its text and colour.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        /// <summary>
        /// Unlike TextMeshPro, setting this plain field rebuilds no mesh.
        /// </summary>
        public string text = "";
        public Color color = Color.white;
    }
}
