using UnityEngine;

namespace IXNETEC.Managers
{
    /// <summary>
    /// Plays sound effects and the background music by clip name. There is no audio device here,
    /// so it keeps the name of what would play, logs it, and plays nothing.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        /// <summary>The last sound effect asked for.</summary>
        public string LastSound { get; private set; }

        /// <summary>The music that would be looping.</summary>
        public string CurrentMusic { get; private set; }

        public void Play(string soundName)
        {
            this.LastSound = soundName;
            Debug.Log("Sound: " + soundName);
        }

        public void Play(SoundId soundId)
        {
            this.Play(soundId.ToString());
        }

        public void PlayMusic(string musicName)
        {
            this.CurrentMusic = musicName;
            Debug.Log("Music: " + musicName);
        }

        public void PlayButtonGeneral()
        {
            this.Play(SoundId.sfx_button_general);
        }

        public void PlayButtonBuy()
        {
            this.Play(SoundId.sfx_button_buy);
        }

        public void PlayButtonGem()
        {
            this.Play(SoundId.sfx_button_gem);
        }

        public void PlayButtonSell()
        {
            this.Play(SoundId.sfx_button_sell);
        }

        public void PlayButtonNegative()
        {
            this.Play(SoundId.sfx_button_negative);
        }
    }
}
