/*
 * Runs one level. Start picks the world music and time limit from the stored current level, gives
 * three lives and starts a one-second countdown, and other code reports life changes and defeated
 * enemies through UpdateLife and UpdateEnemy. The level ends in GameOver or Win; both set
 * isEndGame, stop the countdown and show the matching popup one second later. ControllerManager
 * and the pause button read isEndGame to ignore further input.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Rooster;

public class GameManager : SingletonGame<GameManager> {
    
    public tk2dCamera cameraMain;
    public tk2dTextMesh txtTimer, txtLife;
    public tk2dTextMesh txtEnemy;
    public GameObject UiRoot;
    public tk2dButton buttonPause;
    public int totalEnemy {
        get;
        set;
    }

    public int totalLife {
        get;
        set;
    }

    public int totalTimer {
        get;
        set;
    }

    /// <summary>
    /// Defeated enemies so far; starts at 0 and only UpdateEnemy raises it.
    /// </summary>
    private int currentEnemy;
    public bool isEndGame {
        get;
        set;
    }

    public string musicName{
        get;
        set;
    }

    void Start() {
        buttonPause.ButtonDownEvent += OnClickPause;
        SoundManager.Instance.SoundOn();
        // Levels 1–15, 16–30, 31–45 and 46–60 map to world1 to world4 with 350, 450, 500 and 600
        // seconds; level 20, for example, plays world2 with 450 seconds.
        if (GameSharePref.GetCurrentLevel() >= 1 && GameSharePref.GetCurrentLevel() <= 15) {
            musicName = "world1";
            SoundManager.Instance.PlayMusic("world1");
            totalTimer = 350;
        } else if (GameSharePref.GetCurrentLevel() >= 16 && GameSharePref.GetCurrentLevel() <= 30) {
            musicName = "world2";
            SoundManager.Instance.PlayMusic("world2");
            totalTimer = 450;
        } else if (GameSharePref.GetCurrentLevel() >= 31 && GameSharePref.GetCurrentLevel() <= 45) {
            musicName = "world3";
            SoundManager.Instance.PlayMusic("world3");
            totalTimer = 500;
        } else if (GameSharePref.GetCurrentLevel() >= 46 && GameSharePref.GetCurrentLevel() <= 60) {
            musicName = "world4";
            SoundManager.Instance.PlayMusic("world4");
            totalTimer = 600;
        }
        // Time scale is global and PauseManager.Show sets it to 0, so a scene reloaded from the
        // pause panel would otherwise start frozen.
        Time.timeScale = 1;
        // totalLife starts at 0, so this sets it to 3 and draws the label.
        UpdateLife(3);
        StartCoroutine("StartTimer");
        AdmobManager.Instance.HideBanner();
        AdmobManager.Instance.RequestInterstitial();
    }

    private void OnClickPause(tk2dButton source) {
        if (isEndGame) {
            return;
        }
        AdmobManager.Instance.ShowBanner();
        UiRoot.SetActive(true);
        PauseManager.Instance.Show();
    }

    private IEnumerator StartTimer() {
        while (true) {
            // WaitForSeconds uses scaled time, so the countdown halts while the pause panel holds
            // timeScale at 0.
            yield return new WaitForSeconds(1);
            totalTimer--;
            txtTimer.text = StringUtils.ConvertSecondToTimer(totalTimer)+"s";
            if (totalTimer <= 0) {
                GameOver();
            }
        }
    }

    /// <summary>
    /// Adds a signed delta, so -1 takes a hit; from 1 life, -1 leaves 0 and ends the game.
    /// </summary>
    public void UpdateLife(int life) {
        if (isEndGame) {
            return;
        }
        totalLife += life;
        txtLife.text = totalLife.ToString();
        if (totalLife <= 0) {
            GameOver();
        }
    }

    /// <summary>
    /// Each call before the end counts one defeated enemy. The game is won when the count reaches totalEnemy; with
    /// totalEnemy 0 the first call wins.
    /// </summary>
    public void UpdateEnemy() {
        if (isEndGame) {
            return;
        }
        currentEnemy++;
        txtEnemy.text = currentEnemy+"/"+totalEnemy;
        if (currentEnemy >= totalEnemy) {
            Win();
        }
    }


    public void GameOver() {
        SoundManager.Instance.StopAllMusic();
        Sequence sq = DOTween.Sequence();
        sq.AppendInterval(1);
        sq.AppendCallback(()=>{
            AdmobManager.Instance.ShowInterstitial();
            SoundManager.Instance.PlaySound("lose");
            UiRoot.SetActive(true);
            PopupLose.Instance.Show();
        });
        // isEndGame is set at once while the popup waits one second, so life, enemy and input
        // updates are already blocked during the delay.
        isEndGame = true;
        StopAllCoroutines();
    }


    public void Win() {
        SoundManager.Instance.StopAllMusic();
        Sequence sq = DOTween.Sequence();
        sq.AppendInterval(1);
        sq.AppendCallback(()=>{
            AdmobManager.Instance.ShowInterstitial();
			SoundManager.Instance.PlaySound("win");
            UiRoot.SetActive(true);
            PopupWin.Instance.Show();
        });
        isEndGame = true;
		// Marks the current level passed before PopupWin's Next button moves on to the following
		// level.
		GameSharePref.Passlevel(GameSharePref.GetCurrentLevel());
        StopAllCoroutines();
    }

}
