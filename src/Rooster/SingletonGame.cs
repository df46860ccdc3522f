using UnityEngine;

namespace Rooster
{
    /// <summary>
    /// Base of the scene's managers: Instance is the scene's T, found on first use and found again once a
    /// scene load has destroyed the old one.
    /// </summary>
    public class SingletonGame<T> : MonoBehaviour where T : MonoBehaviour {
        private static T instance;

        public static T Instance {
            get {
                if (instance == null) {
                    instance = FindObjectOfType<T>();
                }
                return instance;
            }
        }
    }
}
