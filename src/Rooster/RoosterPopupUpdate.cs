using UnityEngine;
using UnityEngine.UI;

namespace Rooster
{
    /// <summary>
    /// Tells the player that a newer version of the game is out.
    /// </summary>
    public class RoosterPopupUpdate : SingletonGame<RoosterPopupUpdate> {
        public Text txtVersion;

        public void Show(GameAd game) {
            transform.position = Vector3.zero;
            txtVersion.text = "Version " + game.gameConfig.version;
        }
    }
}
