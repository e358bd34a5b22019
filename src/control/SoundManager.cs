namespace meldenex.control
{
    /// <summary>
    /// Music and sound effects by clip name. There is no audio device, so it keeps what would be
    /// heard: the music playing and its volume, the last effect played and both mute flags. A
    /// muted effect is not played; muted music keeps playing unheard.
    /// </summary>
    public static class SoundManager
    {
        public static float musicVolume = 1f;
        public static string music;
        public static string lastSound;

        private static bool _soundMuted;
        private static bool _musicMuted;

        public static void SetMusicVolume(float volume)
        {
            musicVolume = volume;
        }

        public static void PlayMusic(string name)
        {
            music = name;
        }

        public static void StopMusic()
        {
            music = null;
        }

        public static void PlaySound(string name)
        {
            if (!_soundMuted)
            {
                lastSound = name;
            }
        }

        public static void SetSoundMuted(bool muted)
        {
            _soundMuted = muted;
        }

        public static void SetMusicMuted(bool muted)
        {
            _musicMuted = muted;
        }

        public static bool GetSoundMuted()
        {
            return _soundMuted;
        }

        public static bool GetMusicMuted()
        {
            return _musicMuted;
        }
    }
}
