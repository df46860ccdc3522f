/*
 * Pause panel, shown by moving it to the origin and hidden by moving it to (5000, 5000, 5000).
 * Show freezes the game with timeScale 0. Hide restores 1 and deactivates the UiRoot that
 * GameManager activated on pause. The sound and music buttons flip SoundManager state and keep
 * their labels in step.
 */
using UnityEngine;
using Rooster;

public class PauseManager : SingletonGame<PauseManager>
{
    public UILabel txtSound, txtMusic;
    #region Private Function
    public void Show()
    {
        Time.timeScale = 0;
        transform.position = Vector3.zero;
        // Labels are rebuilt from SoundManager on each show, so they match changes made elsewhere.
        if (SoundManager.Instance.IsSoundOn)
        {
            txtSound.text = "Sound : On";
        }else{
            txtSound.text = "Sound : Off";
        }
        if (SoundManager.Instance.IsMusicOn)
        {
            txtMusic.text = "Music : On";
        }else{
            txtMusic.text = "Music : Off";
        }

    }

    public void Hide()
    {
        Time.timeScale = 1;
        transform.position = Vector3.one*5000;
        GameManager.Instance.UiRoot.SetActive(false);
    }
    #endregion

    #region UI Event

    public void OnClickResume()
    {
        AdmobManager.Instance.HideBanner();
        Hide();
    }

    public void OnClickSound()
    {
        SoundManager.Instance.PlaySound("click");
        // The label shows the new state, the opposite of the one just read.
        if (!SoundManager.Instance.IsSoundOn)
        {
			txtSound.text = "Sound : On";
            SoundManager.Instance.SoundOn();
        }
        else
        {
			txtSound.text = "Sound : Off";

            SoundManager.Instance.SoundOff();
        }
    }

    public void OnClickMusic()
    {
        SoundManager.Instance.PlaySound("click");
        if(!SoundManager.Instance.IsMusicOn){
			txtMusic.text = "Music : On";

            SoundManager.Instance.MusicOn();
            // Resumes the current world's track, which GameManager stored in musicName.
            SoundManager.Instance.PlayMusic( GameManager.Instance.musicName);
        }else{
			txtMusic.text = "Music : Off";

            SoundManager.Instance.MusicOff();
        }
    }

    /// <summary>
    /// Loads the scene without Hide, leaving timeScale at 0 until the new GameManager.Start sets it
    /// back to 1.
    /// </summary>
    public void OnClickRestart()
    {
        AdmobManager.Instance.ShowInterstitial();
        Application.LoadLevel("MainGameScene");
    }

    public void OnClickMenu()
    {
        AdmobManager.Instance.ShowInterstitial();
        Application.LoadLevel("MenuGameScene");
    }
    #endregion

}
