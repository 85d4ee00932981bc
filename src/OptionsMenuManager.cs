using UnityEngine;

namespace UI.Options
{
    /// <summary>
    /// Component that shows and hides the options menu.
    /// </summary>
    public class OptionsMenuManager : MonoBehaviour
    {
        [SerializeField] private CanvasGroup optionsMenuCanvasGroup = default;
        [SerializeField] private OptionButtonsHandler optionButtonsHandler = default;

        public bool IsOptionsMenuVisible { get; private set; }

        /// <summary>
        /// Opens the options menu when it is closed, and closes it when it is open.
        /// </summary>
        public void ToggleOptionsMenu()
        {
            IsOptionsMenuVisible = !IsOptionsMenuVisible;
            optionsMenuCanvasGroup.alpha = IsOptionsMenuVisible ? 1f : 0f;
            optionsMenuCanvasGroup.interactable = optionsMenuCanvasGroup.blocksRaycasts = IsOptionsMenuVisible;
            optionButtonsHandler.OnOptionsMenuVisibilityChanged(IsOptionsMenuVisible);
        }
    }
}
