using General;
using TMPro;
using UnityEngine;

namespace UI.Options
{
    /// <summary>
    /// Component for the editor of the custom colour themes.
    /// </summary>
    public class ColorThemeEditor : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI themeNameText = default;

        public static bool IsExpanded { get; set; }

        public void SetThemeToEdit(string themeID) => themeNameText.text = Strings.Current.GetColorThemeName(themeID);
    }
}
