/*
 * Plays named clips on the music source or the sound source, but only while that channel's
 * PlayerPrefs switch reads 1; a switch that was never set counts as on. MusicOff also stops the
 * music source. SoundOff stops nothing that is already playing, and MusicOn starts nothing.
 */
using System.Linq;
using UnityEngine;

namespace Rooster
{
    /// <summary>
    /// Plays music and sounds by clip name while each is switched on; the switches are kept in PlayerPrefs.
    /// </summary>
    public class SoundManager : SingletonGame<SoundManager> {
        public AudioSource music, sound;
        public AudioClip[] clips;

        public bool IsSoundOn {
            get { return PlayerPrefs.GetInt("sound", 1) == 1; }
        }

        public bool IsMusicOn {
            get { return PlayerPrefs.GetInt("music", 1) == 1; }
        }

        public void SoundOn() {
            PlayerPrefs.SetInt("sound", 1);
        }

        public void SoundOff() {
            PlayerPrefs.SetInt("sound", 0);
        }

        public void MusicOn() {
            PlayerPrefs.SetInt("music", 1);
        }

        public void MusicOff() {
            PlayerPrefs.SetInt("music", 0);
            StopAllMusic();
        }

        public void PlayMusic(string name) {
            if (IsMusicOn) {
                Play(music, name);
            }
        }

        public void PlaySound(string name) {
            if (IsSoundOn) {
                Play(sound, name);
            }
        }

        public void StopAllMusic() {
            music.Stop();
        }

        private void Play(AudioSource source, string name) {
            // First throws InvalidOperationException when no clip has this name, so callers must
            // pass names that are present in clips.
            source.clip = clips.First(clip => clip.name == name);
            source.Play();
        }
    }
}
