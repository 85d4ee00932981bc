using UnityEngine;

namespace Storage
{
    /// <summary>
    /// Component that applies the stored settings to the game.
    /// </summary>
    public class StorageManager : MonoBehaviour
    {
        [SerializeField] private AudioSource musicSource = default;
        [SerializeField] private AudioSource effectsSource = default;

        private void Awake() => ApplyCurrentSoundSettings();

        /// <summary>
        /// Sets the music and the effects sources to the stored volumes and muted flags.
        /// </summary>
        public void ApplyCurrentSoundSettings()
        {
            musicSource.volume = LocalData.MusicVolume;
            musicSource.mute = LocalData.MusicMuted;
            effectsSource.volume = LocalData.EffectsVolume;
            effectsSource.mute = LocalData.EffectsMuted;
        }
    }
}
