using UnityEngine;
using UnityEngine.UI;

namespace Rooster
{
    /// <summary>
    /// An ad slot: shows the ad at its index in RoosterAdManager's list and logs the view.
    /// </summary>
    public class ItemAd : MonoBehaviour {
        public int index;
        public Text txtName;
        private GameAd ad;

        public void LoadAd() {
            ad = RoosterAdManager.Instance.gameList[index];
        }

        public void ReloadAd() {
            txtName.text = ad.name;
            RoosterAdManager.Instance.PutViewAd(ad.id);
        }
    }
}
