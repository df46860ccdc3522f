/*
 * Loss popup, shown by moving it to the origin and hidden by moving it to (1000, 1000, 1000). Show
 * schedules an interstitial 0.7 seconds later, and the buttons reload the game or return to the
 * menu.
 */
using Rooster;
using DG.Tweening;
using UnityEngine;

public class PopupLose : SingletonGame<PopupLose> {

	#region Private Function
	public void Show() {
		transform.position = Vector3.zero;
		Sequence sq = DOTween.Sequence();
		sq.AppendInterval(0.7f);

		sq.AppendCallback(()=>{
            AdmobManager.Instance.ShowInterstitial();
        });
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
	#endregion

}
