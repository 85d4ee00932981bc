/*
 * Keeps the options menu's texts, button states and color-theme editor panel in line with the
 * stored settings in LocalData, ThemesData and Screen, and changes those settings when the menu's
 * buttons are clicked. LateUpdate runs ProcessUpdate once as an immediate warm-up pass, then every
 * frame while the options menu is visible. Each pass compares current values with cached "last"
 * fields and rewrites UI only on a change or a localization swap. Click callbacks mostly change
 * stored data, and the next pass shows the result. Opening or closing the theme editor goes
 * through themeSlotToEdit, which the pass turns into a fade coroutine.
 */
using Audio;
using General;
using Player;
using Puzzles;
using Storage;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Options
{
    /// <summary>
    /// Component implementing the UI logic for the buttons in the options menu.
    /// </summary>
    public class OptionButtonsHandler : MonoBehaviour
    {
        #region Editor Fields
        /// <summary>
        /// Its IsOptionsMenuVisible decides whether LateUpdate runs a pass after warm-up.
        /// </summary>
        [SerializeField] private OptionsMenuManager optionsMenuManager = default;
        [SerializeField] private ColorThemeEditor colorThemeEditor = default;
        /// <summary>
        /// CurrentPuzzleIndex selects which of the two themes applies to the puzzle being played.
        /// </summary>
        [SerializeField] private PlayManager playManager = default;
        /// <summary>
        /// Gives ColorConfig for the edit-button text colors and LoadedColorThemeID to decide
        /// whether puzzle graphics must be reloaded.
        /// </summary>
        [SerializeField] private PuzzleLoader puzzleLoader = default;
        /// <summary>
        /// ApplyCurrentSoundSettings is called after every volume or mute change made here.
        /// </summary>
        [SerializeField] private StorageManager storageManager = default;
        [SerializeField] private GlobalAudioSource globalAudioSource = default;
        /// <summary>
        /// Only changes the screen mode and resolution; the texts shown are read back from Screen
        /// on each pass.
        /// </summary>
        [SerializeField] private ResolutionChecker resolutionChecker = default;
        [SerializeField] private PuzzleSwitcher puzzleSwitcher = default;

        [Space]

        [SerializeField] private TextMeshProUGUI backButtonLabel = default;
        [SerializeField] private TextMeshProUGUI creditsButtonLabel = default;
        /// <summary>
        /// The content's anchoredPosition.y is the scroll offset read and written by the editor
        /// fade.
        /// </summary>
        [SerializeField] private ScrollRect optionsScrollRect = default;
        [SerializeField] private VerticalLayoutGroup optionsContentLayout = default;
        /// <summary>
        /// Its raycasts are blocked while colorEditorFadeRoutine runs, so option buttons can't be
        /// clicked mid-transition.
        /// </summary>
        [SerializeField] private CanvasGroup optionButtonsCanvasGroup = default;
        /// <summary>
        /// Faded out before and back in after each editor transition.
        /// </summary>
        [SerializeField] private CanvasGroup scrollbarCanvasGroup = default;

        [Space]

        [SerializeField] private TextMeshProUGUI musicVolumeLabel = default;
        [SerializeField] private TextMeshProUGUI musicVolumeText = default;
        [SerializeField] private Button musicVolumeDecreaseButton = default;
        [SerializeField] private Button musicVolumeIncreaseButton = default;
        /// <summary>
        /// Interactable only while the music level is above 0.
        /// </summary>
        [SerializeField] private Button musicMuteButton = default;

        [SerializeField] private TextMeshProUGUI effectsVolumeLabel = default;
        [SerializeField] private TextMeshProUGUI effectsVolumeText = default;
        [SerializeField] private Button effectsVolumeDecreaseButton = default;
        [SerializeField] private Button effectsVolumeIncreaseButton = default;
        [SerializeField] private Button effectsMuteButton = default;

        [Space]

        [SerializeField] private TextMeshProUGUI maximumCellSizeLabel = default;
        [SerializeField] private TextMeshProUGUI maximumCellSizeText = default;
        [SerializeField] private Button maximumCellSizeDecreaseButton = default;
        [SerializeField] private Button maximumCellSizeIncreaseButton = default;

        [Space]

        [SerializeField] private GameObject displayModeButton = default;
        [SerializeField] private TextMeshProUGUI displayModeLabel = default;
        [SerializeField] private TextMeshProUGUI displayModeText = default;

        [Space]

        [SerializeField] private GameObject resolutionButton = default;
        [SerializeField] private TextMeshProUGUI resolutionLabel = default;
        [SerializeField] private TextMeshProUGUI resolutionText = default;

        [Space]

        [SerializeField] private GameObject autoMouseDragButton = default;
        [SerializeField] private TextMeshProUGUI autoMouseDragLabel = default;
        [SerializeField] private TextMeshProUGUI autoMouseDragText = default;

        [Space]

        [SerializeField] private TextMeshProUGUI colorThemeLabel = default;
        /// <summary>
        /// Exactly one of the two activation indicators is enabled, depending on which theme
        /// applies to the current puzzle.
        /// </summary>
        [SerializeField] private TextMeshProUGUI colorThemeActivationIndicator = default;
        [SerializeField] private TextMeshProUGUI colorThemeText = default;
        [SerializeField] private Button colorThemeEditButton = default;
        /// <summary>
        /// Its color is multiplied with a ColorConfig color to tint the edit button text.
        /// </summary>
        [SerializeField] private CanvasRenderer colorThemeEditButtonRenderer = default;
        /// <summary>
        /// fillCenter is switched on while this slot is being edited, marking the button as
        /// selected.
        /// </summary>
        [SerializeField] private Image colorThemeEditButtonImage = default;
        [SerializeField] private TextMeshProUGUI colorThemeEditButtonText = default;

        [Space]

        [SerializeField] private TextMeshProUGUI alternateThemeLabel = default;
        [SerializeField] private TextMeshProUGUI alternateThemeActivationIndicator = default;
        /// <summary>
        /// Interactable only while the theme swap interval is above 0.
        /// </summary>
        [SerializeField] private CanvasGroup alternateThemeCanvasGroup = default;
        [SerializeField] private Button alternateThemeNextButton = default;
        [SerializeField] private TextMeshProUGUI alternateThemeText = default;
        [SerializeField] private Button alternateThemeEditButton = default;
        [SerializeField] private CanvasRenderer alternateThemeEditButtonRenderer = default;
        [SerializeField] private Image alternateThemeEditButtonImage = default;
        [SerializeField] private TextMeshProUGUI alternateThemeEditButtonText = default;

        [Space]

        [SerializeField] private CanvasGroup themeSwapIntervalCanvasGroup = default;
        [SerializeField] private TextMeshProUGUI themeSwapIntervalLabel = default;
        [SerializeField] private TextMeshProUGUI themeSwapIntervalText = default;

        [Space]

        [SerializeField] private RectTransform lastTransformBeforeColorEditor = default;
        /// <summary>
        /// Activated and deactivated by the fade routine; its bottom offset bounds the scroll range
        /// while it is shown.
        /// </summary>
        [SerializeField] private RectTransform colorEditorTransform = default;
        [SerializeField] private CanvasGroup colorEditorCanvasGroup = default;
        [SerializeField, Range(0, 10)] private float colorEditorFadeTime = 0.2f;
        [SerializeField, Range(0, 10)] private float scrollbarFadeTime = 0.1f;
        #endregion

        #region Private Stuff
        /// <summary>
        /// Maximum cell size levels run from 1 to this value.
        /// </summary>
        private const int cellSizeLevels = 10;
        /// <summary>
        /// UI volume levels run from 0 to this value; each level is displayed as 10%, so 10 shows
        /// "100%".
        /// </summary>
        private const int volumeLevels = 10;
        /// <summary>
        /// Each cell size level moves the camera's minimum size by 2/3; level 10 maps to 5, level 1
        /// to 5 + 9 * 2/3 = 11.
        /// </summary>
        private const float cameraSizeIncreasePerLevel = 2f / 3f;
        /// <summary>
        /// The swap interval runs from 0 to this value and wraps at both ends.
        /// </summary>
        private const int themeSwapIntervalLevels = 20;

        /// <summary>
        /// Last seen Strings.Current; a different reference means the language changed and every
        /// label is rewritten.
        /// </summary>
        private IStrings localization;
        /// <summary>
        /// The -1 and null starting values differ from any real state (volume levels are 0 to 10),
        /// forcing the first pass to write the sliders.
        /// </summary>
        private int lastUIMusicVolume = -1;
        private bool? lastMusicMuted = null;
        private int lastUIEffectsVolume = -1;
        private bool? lastEffectsMuted = null;
        private int lastMaximumCellSize = -1;
        /// <summary>
        /// Becomes true on the first pass and is never reset; the auto-drag click ignores input
        /// until then.
        /// </summary>
        private bool mousePresentOnce = false;

        private bool? lastShouldUseAlternateThemeForPuzzle = null;
        private bool? lastSwapIntervalInteractable = null;
        private int lastThemeSwapIntervalValue = -1;
        /// <summary>
        /// Time of the last interactivity change, used as the start of the text color fade;
        /// float.MinValue makes a fade computed from it start already finished.
        /// </summary>
        private float lastAlternateThemeInteractivityChanged = float.MinValue;
        private float lastSwapIntervalInteractivityChanged = float.MinValue;

        private string lastColorTheme = null;
        private string lastAlternateTheme = null;
        /// <summary>
        /// Copied from a real button so texts fade between its normal and disabled colors over its
        /// fadeDuration, like a Selectable.
        /// </summary>
        private ColorBlock referenceTextColors;
        private Color lastAlternateThemeTextColor;
        private Color lastSwapIntervalTextColor;

        private enum ThemeSlot { NONE, COLOR_THEME, ALTERNATE_THEME }
        /// <summary>
        /// Set by OnClickEditTheme; HandleThemeUIChange resets it to NONE when the slot's theme
        /// stops being a custom one.
        /// </summary>
        private ThemeSlot themeSlotToEdit = ThemeSlot.NONE;
        /// <summary>
        /// Kept to notice a direct switch from editing one slot to editing the other.
        /// </summary>
        private ThemeSlot lastThemeSlotToEdit = ThemeSlot.NONE;

        /// <summary>
        /// Starts true so the first pass, with nothing to edit, starts a fade that hides the
        /// editor.
        /// </summary>
        private bool lastShowColorEditor = true;
        /// <summary>
        /// Space below the editor inside the scroll content, added when computing the maximum
        /// scroll.
        /// </summary>
        private float colorEditorScrollPadding;
        /// <summary>
        /// Non-null exactly while a fade runs; the routine clears it itself at its end.
        /// </summary>
        private Coroutine colorEditorFadeRoutine = null;
        /// <summary>
        /// int.MinValue guarantees the first pass writes the resolution text.
        /// </summary>
        private int lastResWidth = int.MinValue;
        private int lastResHeight = int.MinValue;
        private bool warmedUp = false;

        private void Awake()
        {
            // Both buttons are shown unconditionally.
            displayModeButton.SetActive(true);
            resolutionButton.SetActive(true);

            // If the editor is the content's last child, the space under it is the layout's bottom
            // padding; otherwise another element follows, separated by the layout's spacing.
            colorEditorScrollPadding = optionsScrollRect.content.GetChild(optionsScrollRect.content.childCount - 1) == colorEditorTransform
                ? optionsContentLayout.padding.bottom : optionsContentLayout.spacing;

            // Snapshot before any fade changes colors, so normal and disabled colors stay fixed
            // references.
            referenceTextColors = alternateThemeNextButton.colors;
            lastAlternateThemeTextColor = alternateThemeText.color;
        }

        private void OnDestroy()
        {
            // Stops a running fade so it can't touch components of a destroyed object.
            if (colorEditorFadeRoutine != null)
                StopCoroutine(colorEditorFadeRoutine);
            colorEditorFadeRoutine = null;
        }

        // Run after all other components had their Update() run once, in case some components toggled the visibility of this GameObject in Update()
        private void LateUpdate()
        {
            // No pass runs while Time.frameCount is 0 or 1.
            if (Time.frameCount < 2)
                return;

            // The warm-up pass runs even when the menu is hidden; later passes only while it is
            // visible.
            if (!warmedUp || optionsMenuManager.IsOptionsMenuVisible)
            {
                // Only the warm-up pass is immediate, so fades and scrolls jump straight to their
                // end state.
                ProcessUpdate(!warmedUp);
                warmedUp = true;
            }
        }

        private void ProcessUpdate(bool immediate)
        {
            HandleAutoMouseDragVisibility();

            // On the first call localization is null, so this is true and all labels get written.
            bool localizationChanged = localization != Strings.Current;
            localization = Strings.Current;
            AdaptButtonLabels(localizationChanged);
            AdaptButtonTextsAndInteractivity(localizationChanged, immediate);
        }

        private void HandleAutoMouseDragVisibility()
        {
            // The button is activated once; mousePresentOnce keeps later passes from doing it
            // again.
            if (!mousePresentOnce)
            {
                autoMouseDragButton.SetActive(true);
                mousePresentOnce = true;
            }
        }

        private void AdaptButtonLabels(bool localizationChanged)
        {
            // The localization hasn't changed -> nothing to do here
            if (!localizationChanged)
                return;

            // Adapt the localizable button texts
            backButtonLabel.text = localization.BackButtonLabel;
            creditsButtonLabel.text = localization.CreditsButtonLabel;

            musicVolumeLabel.text = localization.MusicVolumeLabel;
            effectsVolumeLabel.text = localization.EffectsVolumeLabel;

            autoMouseDragLabel.text = localization.AutoMouseDraggingLabel;
            maximumCellSizeLabel.text = localization.MaximumCellSizeLabel;

            displayModeLabel.text = localization.DisplayModeLabel;
            resolutionLabel.text = localization.ResolutionLabel;

            colorThemeLabel.text = localization.ColorThemeLabel;
            colorThemeEditButtonText.text = localization.EditThemeLabel;
            alternateThemeLabel.text = localization.AlternateThemeLabel;
            alternateThemeEditButtonText.text = localization.EditThemeLabel;
            themeSwapIntervalLabel.text = localization.ThemeSwapIntervalLabel;
        }

        private void AdaptButtonTextsAndInteractivity(bool localizationChanged, bool immediate)
        {
            // Rewritten on every pass, with no change check.
            autoMouseDragText.text = LocalData.AutoMouseDrag ? localization.OnText : localization.OffText;

            // Stored volumes are floats and are converted to 0 to 10 levels before comparing with
            // the cached level.
            UpdateVolumeSlider(ref lastUIMusicVolume, ref lastMusicMuted, RealVolumeToUIVolume(LocalData.MusicVolume), LocalData.MusicMuted,
                localization, musicVolumeText, musicVolumeDecreaseButton, musicVolumeIncreaseButton, musicMuteButton);

            UpdateVolumeSlider(ref lastUIEffectsVolume, ref lastEffectsMuted, RealVolumeToUIVolume(LocalData.EffectsVolume), LocalData.EffectsMuted,
                localization, effectsVolumeText, effectsVolumeDecreaseButton, effectsVolumeIncreaseButton, effectsMuteButton);

            // The slider's valid range is 1 to cellSizeLevels; its buttons disable at the ends.
            UpdateSimpleSlider(ref lastMaximumCellSize, CameraMinSizeToMaximumCellSize(LocalData.CameraMinSize), 1, cellSizeLevels,
                maximumCellSizeText, maximumCellSizeDecreaseButton, maximumCellSizeIncreaseButton);

            // The display mode text is also rewritten every pass.
            displayModeText.text = Screen.fullScreen ? localization.FullscreenModeText : localization.WindowedModeText;
            // The resolution text is rebuilt only when the size or the language changes.
            if (localizationChanged || lastResWidth != Screen.width || lastResHeight != Screen.height)
            {
                resolutionText.text = localization.GetResolutionDescription(Screen.width, Screen.height);
            }
            lastResWidth = Screen.width;
            lastResHeight = Screen.height;

            // Runs before the alternate theme color fade below, because it records the fade's
            // start time and color.
            UpdateThemeSwapIntervalUI(localizationChanged, immediate);

            bool shouldUseAlternateTheme = ThemesData.ShouldUseAlternateThemeForPuzzle(playManager.CurrentPuzzleIndex);
            // The indicators are set only on a change; the cached value is updated either way.
            if (localizationChanged || lastShouldUseAlternateThemeForPuzzle != shouldUseAlternateTheme)
            {
                colorThemeActivationIndicator.enabled = !shouldUseAlternateTheme;
                alternateThemeActivationIndicator.enabled = shouldUseAlternateTheme;
            }
            lastShouldUseAlternateThemeForPuzzle = shouldUseAlternateTheme;

            // Alternate theme texts fade to the disabled color when swapping is off. With
            // fadeDuration 0.1 and 0.05 s since the change, SmoothStep(0, 1, 0.5) = 0.5 puts the
            // color halfway; once it equals the target, writes stop.
            Color wantedTextColor = ThemesData.ThemeSwapInterval > 0 ? referenceTextColors.normalColor : referenceTextColors.disabledColor;
            if (alternateThemeText.color != wantedTextColor)
            {
                // Label and value text always share one color.
                alternateThemeLabel.color = alternateThemeText.color = immediate ? wantedTextColor 
                    : Color.Lerp(lastAlternateThemeTextColor, wantedTextColor, Mathf.SmoothStep(0f, 1f, (Time.time - lastAlternateThemeInteractivityChanged) / referenceTextColors.fadeDuration));
            }

            // Theme names and edit buttons are refreshed only when a theme ID or the language
            // changed.
            if (localizationChanged || ThemesData.ColorTheme != lastColorTheme)
                HandleThemeUIChange(ThemeSlot.COLOR_THEME, ThemesData.ColorTheme, colorThemeText, colorThemeEditButton);
            lastColorTheme = ThemesData.ColorTheme;
            if (localizationChanged || ThemesData.AlternateColorTheme != lastAlternateTheme)
                HandleThemeUIChange(ThemeSlot.ALTERNATE_THEME, ThemesData.AlternateColorTheme, alternateThemeText, alternateThemeEditButton);
            lastAlternateTheme = ThemesData.AlternateColorTheme;
            // Called every pass because edit-button colors follow themeSlotToEdit and the current
            // ColorConfig.
            UpdateThemeEditButtonColors();

            // The editor is told the theme ID of the open slot every pass, so it follows theme
            // changes made while it is open.
            if (themeSlotToEdit != ThemeSlot.NONE)
                colorThemeEditor.SetThemeToEdit(themeSlotToEdit == ThemeSlot.COLOR_THEME ? ThemesData.ColorTheme : ThemesData.AlternateColorTheme);

            // Static flag; the editor counts as expanded whenever a slot is selected.
            ColorThemeEditor.IsExpanded = themeSlotToEdit != ThemeSlot.NONE;
            // True when editing switches directly from one slot to the other while the content is
            // scrolled no further than the hidden-editor maximum; the fade is rerun then to scroll
            // to the editor.
            bool scrollCorrection = lastThemeSlotToEdit != themeSlotToEdit && lastThemeSlotToEdit != ThemeSlot.NONE && themeSlotToEdit != ThemeSlot.NONE && GetCurrentScroll() <= GetMaxScroll(false);
            lastThemeSlotToEdit = themeSlotToEdit;

            // Any running fade is stopped first, so only one fade controls alpha and scroll at a
            // time.
            if (lastShowColorEditor != ColorThemeEditor.IsExpanded || scrollCorrection)
            {
                lastShowColorEditor = ColorThemeEditor.IsExpanded;
                if (colorEditorFadeRoutine != null)
                    StopCoroutine(colorEditorFadeRoutine);
                colorEditorFadeRoutine = StartCoroutine(FadeColorEditorRoutine(ColorThemeEditor.IsExpanded, immediate));
            }
            // Evaluated after a fade may have started, so clicks are blocked from the same frame
            // on.
            optionButtonsCanvasGroup.blocksRaycasts = colorEditorFadeRoutine == null;
        }

        /// <summary>
        /// Fades the scrollbar out, shows or hides the editor while fading its alpha and scrolling
        /// the content, then fades the scrollbar back in. Interactivity is set at the start, so a
        /// hiding editor takes no input while fading.
        /// </summary>
        private IEnumerator FadeColorEditorRoutine(bool activate, bool immediate)
        {
            colorEditorCanvasGroup.interactable = activate;
            colorEditorCanvasGroup.blocksRaycasts = activate;

            float startTime = Time.time;

            float scrollbarStartAlpha = scrollbarCanvasGroup.alpha;
            // FadeHelper returns true once the fade is complete, so the loop yields one frame per
            // step.
            while (!FadeHelper(scrollbarCanvasGroup, scrollbarStartAlpha, 0, startTime, scrollbarFadeTime, immediate))
                yield return null;

            // One frame passes after activation before the routine reads offsets for GetMaxScroll.
            if (activate && !colorEditorTransform.gameObject.activeSelf)
            {
                colorEditorTransform.gameObject.SetActive(true);
                yield return null;
            }

            startTime = Time.time;
            float startAlpha = colorEditorCanvasGroup.alpha;
            float targetAlpha = activate ? 1 : 0;
            float startY = GetCurrentScroll();
            // Activating scrolls to the maximum with the editor shown; deactivating targets the
            // maximum without it.
            float targetY = GetMaxScroll(activate);
            while (true)
            {
                float lerpValue = (Time.time - startTime) / colorEditorFadeTime;
                colorEditorCanvasGroup.alpha = immediate ? targetAlpha : Mathf.SmoothStep(startAlpha, targetAlpha, lerpValue);
                // Hiding scrolls only if the content is past the new maximum, e.g. from 800 back
                // to 500; at 300 it stays put. Immediate runs never move the content.
                if (!immediate && (activate || startY > targetY))
                    optionsScrollRect.content.anchoredPosition = new Vector2(optionsScrollRect.content.anchoredPosition.x, Mathf.SmoothStep(startY, targetY, lerpValue));
                // Immediate runs do a single iteration; others end once the full fade time has
                // passed.
                if (immediate || lerpValue >= 1f)
                    break;
                yield return null;
            }

            // The editor is deactivated only after its alpha reaches 0, followed by one frame
            // before the scrollbar returns.
            if (!activate && colorEditorTransform.gameObject.activeSelf)
            {
                colorEditorTransform.gameObject.SetActive(false);
                yield return null;
            }

            startTime = Time.time;
            scrollbarStartAlpha = scrollbarCanvasGroup.alpha;
            while (!FadeHelper(scrollbarCanvasGroup, scrollbarStartAlpha, 1f, startTime, scrollbarFadeTime, immediate))
                yield return null;

            // Clearing the field lets the next pass unblock the option buttons.
            colorEditorFadeRoutine = null;
        }

        private float GetCurrentScroll() => optionsScrollRect.content.anchoredPosition.y;

        /// <summary>
        /// The bottom offset's magnitude plus the padding, minus the viewport height, never below
        /// 0. With offset -1200, padding 20 and viewport 700 the maximum is 520; content shorter
        /// than the viewport gives 0.
        /// </summary>
        private float GetMaxScroll(bool editorActive)
            => Mathf.Max(0, colorEditorScrollPadding + Mathf.Abs(editorActive ? colorEditorTransform.offsetMin.y : lastTransformBeforeColorEditor.offsetMin.y) - optionsScrollRect.viewport.rect.height);

        /// <summary>
        /// Sets alpha along a SmoothStep curve from the time elapsed since startTime and reports
        /// whether the fade has reached its end.
        /// </summary>
        private static bool FadeHelper(CanvasGroup toUpdate, float startAlpha, float targetAlpha, float startTime, float fadeDuration, bool immediate)
        {
            float lerpFactor = (Time.time - startTime) / fadeDuration;
            toUpdate.alpha = immediate ? targetAlpha : Mathf.SmoothStep(startAlpha, targetAlpha, lerpFactor);
            return immediate || lerpFactor >= 1f;
        }

        /// <summary>
        /// Camera size 5 gives 10, 7 gives 10 - round(3) = 7, 11 gives 10 - round(9) = 1.
        /// </summary>
        private static int CameraMinSizeToMaximumCellSize(float cameraMinSize)
            => cellSizeLevels - Mathf.RoundToInt((cameraMinSize - 5) / cameraSizeIncreasePerLevel);

        /// <summary>
        /// Inverse of the function above; level 7 gives 5 + 3 * 2/3 = 7.
        /// </summary>
        private static float MaximumCellSizeToCameraMinSize(int maximumCellSize)
            => 5 + (cellSizeLevels - maximumCellSize) * cameraSizeIncreasePerLevel;

        /// <summary>
        /// Mathf.Lerp clamps its factor, so level 0 maps to 1/10000, 10 to 1, and -1 or 11 stay at
        /// the ends.
        /// </summary>
        private static float UIVolumeToRealVolume(int uiVolume)
            // Should on my current machine be distinguishable from 0
            => Mathf.Lerp(1/10000f, 1f, 1f * uiVolume / volumeLevels);

        /// <summary>
        /// InverseLerp clamps, so any stored volume maps to a level from 0 to 10; 1/10000 or below
        /// gives 0.
        /// </summary>
        private static int RealVolumeToUIVolume(float realVolume)
            => Mathf.RoundToInt(Mathf.InverseLerp(1 / 10000f, 1f, realVolume) * volumeLevels);

        /// <summary>
        /// Writes the number and the button states only when the value changed; buttons disable at
        /// minValue and maxValue.
        /// </summary>
        private static void UpdateSimpleSlider(ref int lastValue, int currentValue, int minValue, int maxValue, TextMeshProUGUI valueText, Button decreaseBtn, Button increaseBtn)
        {
            if (lastValue != currentValue)
            {
                lastValue = currentValue;
                valueText.text = $"{currentValue}";
                decreaseBtn.interactable = currentValue > minValue;
                increaseBtn.interactable = currentValue < maxValue;
            }
        }

        /// <summary>
        /// Mute only counts when the level is above 0; while muted both step buttons stay enabled
        /// because clicking one only unmutes.
        /// </summary>
        private static void UpdateVolumeSlider(ref int lastValue, ref bool? lastMuted, int currentValue, bool currentMuted, IStrings locale,
            TextMeshProUGUI valueText, Button decreaseBtn, Button increaseBtn, Button muteButton)
        {
            // No change => There's nothing to do
            if (lastValue == currentValue && lastMuted == currentMuted)
                return;

            // Set the internal values to the new values
            lastValue = currentValue;
            lastMuted = currentMuted;

            // Compute how the new values affect the interface
            bool muted = currentMuted && currentValue > 0;
            // Level 7 shows "70%"; a muted level shows the localized muted label instead.
            valueText.text = muted ? locale.SoundMutedLabel : ((currentValue * volumeLevels) + "%");
            decreaseBtn.interactable = muted || currentValue > 0;
            increaseBtn.interactable = muted || currentValue < volumeLevels;
            muteButton.interactable = currentValue > 0;
        }

        /// <summary>
        /// Updates the interval text, the alternate theme row's interactivity and the interval
        /// row's own interactivity and color fade.
        /// </summary>
        private void UpdateThemeSwapIntervalUI(bool localizationChanged, bool immediate)
        {
            if (localizationChanged || lastThemeSwapIntervalValue != ThemesData.ThemeSwapInterval)
            {
                themeSwapIntervalText.text = localization.GetThemeSwapIntervalText(ThemesData.ThemeSwapInterval);
            }
            // The alternate theme text depends on the interval, since an interval below 1 shows it
            // as off, so it is refreshed here.
            if (lastThemeSwapIntervalValue != ThemesData.ThemeSwapInterval)
            {
                HandleThemeUIChange(ThemeSlot.ALTERNATE_THEME, ThemesData.AlternateColorTheme, alternateThemeText, alternateThemeEditButton);
                alternateThemeCanvasGroup.interactable = ThemesData.ThemeSwapInterval > 0;
                alternateThemeCanvasGroup.blocksRaycasts = ThemesData.ThemeSwapInterval > 0;
                // Start time and color for the alternate theme color fade run in
                // AdaptButtonTextsAndInteractivity.
                lastAlternateThemeInteractivityChanged = Time.time;
                lastAlternateThemeTextColor = alternateThemeText.color;
            }

            // The interval row can be changed while swapping is off or while the two themes
            // differ.
            bool themeSwapIntervalInteractable = ThemesData.ThemeSwapInterval < 1 || ThemesData.ColorTheme != ThemesData.AlternateColorTheme;
            if (lastSwapIntervalInteractable != themeSwapIntervalInteractable)
            {
                themeSwapIntervalCanvasGroup.interactable = themeSwapIntervalInteractable;
                themeSwapIntervalCanvasGroup.blocksRaycasts = themeSwapIntervalInteractable;
                lastSwapIntervalInteractivityChanged = Time.time;
                lastSwapIntervalTextColor = themeSwapIntervalText.color;
            }

            // Same fade as for the alternate theme, timed from
            // lastSwapIntervalInteractivityChanged.
            Color wantedTextColor = themeSwapIntervalInteractable ? referenceTextColors.normalColor : referenceTextColors.disabledColor;
            if (themeSwapIntervalText.color != wantedTextColor)
            {
                themeSwapIntervalLabel.color = themeSwapIntervalText.color = immediate ? wantedTextColor
                    : Color.Lerp(lastSwapIntervalTextColor, wantedTextColor, Mathf.SmoothStep(0f, 1f, (Time.time - lastSwapIntervalInteractivityChanged) / referenceTextColors.fadeDuration));
            }

            // Cached only after both comparisons above have used the old value.
            lastThemeSwapIntervalValue = ThemesData.ThemeSwapInterval;
            lastSwapIntervalInteractable = themeSwapIntervalInteractable;
        }

        /// <summary>
        /// Shows the alternate slot as off when the interval is below 1, otherwise the theme's
        /// name. Editing is allowed only for custom themes, and an open editor closes when its slot
        /// loses that.
        /// </summary>
        private void HandleThemeUIChange(ThemeSlot changedSlot, string themeID, TextMeshProUGUI themeText, Button editButton)
        {
            bool switchedOff = ThemesData.ThemeSwapInterval < 1 && changedSlot == ThemeSlot.ALTERNATE_THEME;
            themeText.text = switchedOff ? localization.OffText : localization.GetColorThemeName(themeID);
            bool customTheme = !switchedOff && ThemesData.GetCustomThemeIndex(themeID) > -1;
            editButton.interactable = customTheme;
            if (themeSlotToEdit == changedSlot && !customTheme)
                themeSlotToEdit = ThemeSlot.NONE;
        }

        private void UpdateThemeEditButtonColors()
        {
            // The filled button marks the slot being edited.
            colorThemeEditButtonImage.fillCenter = themeSlotToEdit == ThemeSlot.COLOR_THEME;
            alternateThemeEditButtonImage.fillCenter = themeSlotToEdit == ThemeSlot.ALTERNATE_THEME;
            // The selected button's text uses the background color, others use the menu UI color,
            // both tinted by the renderer's color.
            colorThemeEditButtonText.color = colorThemeEditButtonRenderer.GetColor() * (themeSlotToEdit == ThemeSlot.COLOR_THEME ? puzzleLoader.ColorConfig.BackgroundColor : puzzleLoader.ColorConfig.MenuUIColor);
            alternateThemeEditButtonText.color = alternateThemeEditButtonRenderer.GetColor() * (themeSlotToEdit == ThemeSlot.ALTERNATE_THEME ? puzzleLoader.ColorConfig.BackgroundColor : puzzleLoader.ColorConfig.MenuUIColor);
        }
        #endregion

        #region UI Callbacks
        /// <summary>
        /// Showing the menu runs an immediate pass, so it never opens with stale values or
        /// half-done fades.
        /// </summary>
        public void OnOptionsMenuVisibilityChanged(bool visible)
        {
            if (visible)
                ProcessUpdate(true);
        }

        public void OnClickDisplayButton()
        {
            globalAudioSource.PlayOptionsRegularButtonSound(true);
            resolutionChecker.ToggleFullscreen();
        }

        public void OnClickResolutionButton(bool advance)
        {
            globalAudioSource.PlayOptionsRegularButtonSound(true);
            resolutionChecker.SwitchResolution(advance);
        }

        /// <summary>
        /// A muted level above 0 is only unmuted without changing it; otherwise the level moves by
        /// one, and ends are held by the clamping in UIVolumeToRealVolume.
        /// </summary>
        public void OnClickMusicVolumeButton(bool increaseVolume)
        {
            int uiVolume = RealVolumeToUIVolume(LocalData.MusicVolume);
            if (!LocalData.MusicMuted || uiVolume <= 0)
                LocalData.MusicVolume = UIVolumeToRealVolume(uiVolume + (increaseVolume ? 1 : -1));
            // Any volume click leaves the music unmuted.
            LocalData.MusicMuted = false;
            storageManager.ApplyCurrentSoundSettings();

            globalAudioSource.PlayOptionsRegularButtonSound(true);
        }

        public void OnClickEffectsVolumeButton(bool increaseVolume)
        {
            int uiVolume = RealVolumeToUIVolume(LocalData.EffectsVolume);
            if (!LocalData.EffectsMuted || uiVolume <= 0)
                LocalData.EffectsVolume = UIVolumeToRealVolume(uiVolume + (increaseVolume ? 1 : -1));
            LocalData.EffectsMuted = false;
            storageManager.ApplyCurrentSoundSettings();

            globalAudioSource.PlayOptionsRegularButtonSound(true);
        }

        public void OnClickMusicMuteButton()
        {
            // Mute is toggled only when the level is above 0, matching the mute button's
            // interactivity.
            if (RealVolumeToUIVolume(LocalData.MusicVolume) > 0)
            {
                LocalData.MusicMuted = !LocalData.MusicMuted;
                storageManager.ApplyCurrentSoundSettings();

                globalAudioSource.PlayOptionsRegularButtonSound(true);
            }
        }

        public void OnClickEffectsMuteButton()
        {
            if (RealVolumeToUIVolume(LocalData.EffectsVolume) > 0)
            {
                LocalData.EffectsMuted = !LocalData.EffectsMuted;
                storageManager.ApplyCurrentSoundSettings();

                globalAudioSource.PlayOptionsRegularButtonSound(true);
            }
        }

        public void OnClickMaxCellSizeButton(bool increaseCellSize)
        {
            globalAudioSource.PlayOptionsRegularButtonSound(true);
            // Converts to a level, steps by one and converts back: camera size 7 is level 7,
            // increasing gives level 8 and 5 + 2 * 2/3 ≈ 6.33.
            LocalData.CameraMinSize = MaximumCellSizeToCameraMinSize(CameraMinSizeToMaximumCellSize(LocalData.CameraMinSize) + (increaseCellSize ? 1 : -1));
        }

        public void OnClickAutoMouseDragButton()
        {
            // Clicks are ignored until the first update pass has run.
            if (mousePresentOnce)
            {
                globalAudioSource.PlayOptionsRegularButtonSound(true);
                LocalData.AutoMouseDrag = !LocalData.AutoMouseDrag;
            }
        }

        public void OnClickColorThemeChange(bool isRightButton)
        {
            globalAudioSource.PlayOptionsRegularButtonSound(true);
            ThemesData.ColorTheme = ThemesData.GetNextColorThemeID(ThemesData.ColorTheme, isRightButton, null);
        }

        public void OnClickAlternateThemeChange(bool isRightButton)
        {
            globalAudioSource.PlayOptionsRegularButtonSound(true);
            ThemesData.AlternateColorTheme = ThemesData.GetNextColorThemeID(ThemesData.AlternateColorTheme, isRightButton, null);
        }

        /// <summary>
        /// Changes the theme swap interval when the according UI button is clicked.
        /// </summary>
        /// <param name="isRightButton">Whether the button on the left side or the one on the right side was clicked.</param>
        public void OnClickThemeSwapIntervalChange(bool isRightButton)
        {
            globalAudioSource.PlayOptionsRegularButtonSound(true);
            int oldValue = ThemesData.ThemeSwapInterval;

            // Left at 0 wraps to 20, right at 20 wraps to 0; other clicks step by one within 0 to
            // 20.
            if (!isRightButton && ThemesData.ThemeSwapInterval <= 0)
                ThemesData.ThemeSwapInterval = themeSwapIntervalLevels;
            else if (isRightButton && ThemesData.ThemeSwapInterval >= themeSwapIntervalLevels)
                ThemesData.ThemeSwapInterval = 0;
            else
                ThemesData.ThemeSwapInterval = Mathf.Clamp(ThemesData.ThemeSwapInterval + (isRightButton ? 1 : -1), 0, themeSwapIntervalLevels);

            // Turning swapping on while both themes are equal sets the alternate theme to the
            // other of the two IDs, so the interval row stays interactable.
            if (oldValue <= 0 && ThemesData.ThemeSwapInterval > 0 && ThemesData.ColorTheme == ThemesData.AlternateColorTheme)
                ThemesData.AlternateColorTheme = ThemesData.ColorTheme == "Light" ? "Dark" : "Light";
        }

        /// <summary>
        /// Is called when a button that can possibly change the loaded theme graphics was released.
        /// Reloads the puzzle graphics (by simulating leaving and re-entering the puzzle graphics, which is
        /// faster than calling LoadGraphics()) if the loaded theme was changed.
        /// </summary>
        public void OnEndClickOnPotentialThemeChangingButton()
        {
            // Reloads only when the loaded theme differs from the one the current puzzle should
            // now use.
            if (puzzleLoader.LoadedColorThemeID != ThemesData.GetThemeForPuzzle(playManager.CurrentPuzzleIndex))
                puzzleSwitcher.ReloadPuzzleGraphics();
        }

        public void OnClickEditTheme(bool isAlternateTheme)
        {
            // Only custom themes can be edited, as in HandleThemeUIChange.
            if (ThemesData.GetCustomThemeIndex(isAlternateTheme ? ThemesData.AlternateColorTheme : ThemesData.ColorTheme) > -1)
            {
                globalAudioSource.PlayOptionsRegularButtonSound(true);
                // Clicking the slot already being edited closes the editor; clicking the other
                // slot switches to it.
                themeSlotToEdit = themeSlotToEdit == (isAlternateTheme ? ThemeSlot.ALTERNATE_THEME : ThemeSlot.COLOR_THEME) ? ThemeSlot.NONE : (isAlternateTheme ? ThemeSlot.ALTERNATE_THEME : ThemeSlot.COLOR_THEME);
            }
        }
        #endregion
    }
}
