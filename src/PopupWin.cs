/*
 * Win popup, placed and hidden like the loss popup. Show schedules an interstitial after 0.7
 * seconds and displays GameManager's remaining time and lives, which stay fixed because Win
 * stopped the countdown.
 */
using Rooster;
using DG.Tweening;
using UnityEngine;

public class PopupWin : SingletonGame<PopupWin> {

	public UILabel txtTimer, txtLife;
	#region Private Function
	public void Show() {
		transform.position = Vector3.zero;
		Sequence sq = DOTween.Sequence();
		sq.AppendInterval(0.7f);

		sq.AppendCallback(()=>{
            AdmobManager.Instance.ShowInterstitial();
        });
		txtTimer.text = "Timer : "+StringUtils.ConvertSecondToTimer(GameManager.Instance.totalTimer)+"s";
		txtLife.text = "Life : "+GameManager.Instance.totalLife;
	}

	public void Hide() {
		transform.position = Vector3.one*1000;
	}
	#endregion

	#region UI Event
	public void OnClickMenu() {
		GooglePlus2x.showGooglePlus ("com.bomber.zingwater");
		Application.LoadLevel("MenuGameScene");
	}

	public void OnClickReload() {
		Application.LoadLevel("MainGameScene");
	}

	/// <summary>
	/// The new level number is stored first, so GameManager.Start in the reloaded scene picks its
	/// music and timer from it.
	/// </summary>
	public void OnClickNext() {
		GameSharePref.SetCurrentLevel(GameSharePref.GetCurrentLevel()+1);
		Application.LoadLevel("MainGameScene");
	}
	#endregion

}
