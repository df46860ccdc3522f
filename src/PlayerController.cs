/*
 * Moves the player by speed times the frame's scaled delta on each Move call, so a direction has
 * to be called on every frame to keep walking. It also places pooled bombs, and a coroutine owned
 * by the player swaps each bomb for a pooled explosion after timeBomb seconds.
 */
using System.Collections;
using UnityEngine;
using Rooster;

/// <summary>
/// The player: moves by speed units a second while a direction is held, and places bombs that explode
/// timeBomb seconds later.
/// </summary>
public class PlayerController : MonoBehaviour {

    public float speed, timeBomb;
    public Transform bomb, explosion;
    private tk2dSpriteAnimator anim;

    void Awake() {
        anim = GetComponent<tk2dSpriteAnimator>();
    }

    public void MoveLeft() {
        Move(new Vector3(-1, 0, 0), "walkLeft");
    }

    public void MoveRight() {
        Move(new Vector3(1, 0, 0), "walkRight");
    }

    public void MoveUp() {
        Move(new Vector3(0, 1, 0), "walkUp");
    }

    public void MoveDown() {
        Move(new Vector3(0, -1, 0), "walkDown");
    }

    public void Reset() {
        anim.Stop();
    }

    public void PutBomb() {
        StartCoroutine(Explode(PoolUtils.Spawn(bomb, transform.position)));
    }

    private void Move(Vector3 direction, string clip) {
        // For example, speed 2 and deltaTime 0.02 move the player 0.04 units per call.
        transform.position += direction * (speed * Time.deltaTime);
        anim.Play(clip);
    }

    private IEnumerator Explode(Transform placed) {
        yield return new WaitForSeconds(timeBomb);
        // Despawn only deactivates the bomb, so its position can still be read afterwards to place
        // the explosion.
        PoolUtils.Despawn(placed);
        PoolUtils.Spawn(explosion, placed.position);
    }
}
