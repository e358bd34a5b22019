using CodeStage.AntiCheat.ObscuredTypes;
using meldenex.data;

namespace meldenex.control
{
    /// <summary>
    /// Music and sound effects by clip name. There is no audio device, so it keeps what would be
    /// heard: the music playing and its volume and the last effect played. The two mute flags are
    /// settings that last: they live in the game's prefs. A muted effect is not played; muted
    /// music keeps playing unheard.
    /// </summary>
    public static class SoundManager
    {
        public static float musicVolume = 1f;
        public static string music;
        public static string lastSound;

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
            if (!GetSoundMuted())
            {
                lastSound = name;
            }
        }

        public static void SetSoundMuted(bool muted)
        {
            ObscuredPrefs.SetBool(Fields.SoundMuted, muted);
        }

        public static void SetMusicMuted(bool muted)
        {
            ObscuredPrefs.SetBool(Fields.MusicMuted, muted);
        }

        public static bool GetSoundMuted()
        {
            return ObscuredPrefs.GetBool(Fields.SoundMuted);
        }

        public static bool GetMusicMuted()
        {
            return ObscuredPrefs.GetBool(Fields.MusicMuted);
        }
    }
}
