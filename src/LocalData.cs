/*
 * Keeps the sound, camera size and mouse-dragging settings as static properties with defaults;
 * StorageManager copies the four sound values onto the audio sources.
 */
namespace Storage
{
    /// <summary>
    /// The player's settings on this machine.
    /// </summary>
    public static class LocalData
    {
        public static float MusicVolume { get; set; } = 0.8f;
        public static float EffectsVolume { get; set; } = 0.8f;
        public static bool MusicMuted { get; set; }
        public static bool EffectsMuted { get; set; }
        public static float CameraMinSize { get; set; } = 7f;
        public static bool AutoMouseDrag { get; set; } = true;
    }
}
