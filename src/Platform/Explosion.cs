/*
 * Pooled explosion effect: each enable plays the animation and despawns the object after
 * timeDestroy seconds.
 */
using System.Collections;
using UnityEngine;
using Rooster;

namespace Platform
{
    public class Explosion : MonoBehaviour
    {
        public float timeDestroy;
        private tk2dSpriteAnimator anim;
        private Transform trans;

        void Awake()
        {
            anim = GetComponent<tk2dSpriteAnimator>();
            trans = transform;
        }

        void OnEnable()
        {
            StartCoroutine("DestroyExplosion");
        }

        void OnDisable()
        {
            // Stops the pending despawn if the object is disabled first, so a reused instance is
            // not despawned by an old timer.
            StopAllCoroutines();

        }

        IEnumerator DestroyExplosion()
        {
            anim.Play();
            yield return new WaitForSeconds(timeDestroy);
            PoolUtils.Despawn(trans);
        }
    }
}
