/*
 * Keeps whatever object it is attached to alive across scene loads.
 */
using UnityEngine;

public class DontDestroyGameObject : MonoBehaviour
{
    private void Start() {
        DontDestroyOnLoad(gameObject);
    }
}
