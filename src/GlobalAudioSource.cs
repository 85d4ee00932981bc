using UnityEngine;

namespace Audio
{
    /// <summary>
    /// Component that plays the sound effects of the user interface.
    /// </summary>
    public class GlobalAudioSource : MonoBehaviour
    {
        [SerializeField] private AudioSource effectsSource = default;
        [SerializeField] private AudioClip optionsRegularButtonSound = default;

        /// <summary>
        /// Plays the sound of a regular button in the options menu.
        /// </summary>
        /// <param name="interruptPrevious">Whether the sounds that the effects source still plays are stopped first.</param>
        public void PlayOptionsRegularButtonSound(bool interruptPrevious)
        {
            if (interruptPrevious)
                effectsSource.Stop();
            effectsSource.PlayOneShot(optionsRegularButtonSound);
        }
    }
}
