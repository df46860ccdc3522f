using UnityEngine;
using Rooster;

/// <summary>
/// Keeps the camera on the player that MapGenerator placed.
/// </summary>
public class CameraController : SingletonGame<CameraController> {

    private GameObject target;

    public void FollowPlayer(GameObject player) {
        target = player;
    }

    void LateUpdate() {
        if (target != null) {
            transform.position = new Vector3(target.transform.position.x, target.transform.position.y, transform.position.z);
        }
    }
}
