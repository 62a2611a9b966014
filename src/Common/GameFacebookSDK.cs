/*
 * Wraps Facebook SDK start-up in a single hidden object that survives scene loads. The static
 * constructor builds that object the first time the class is touched. Init then either starts the
 * SDK, whose callback logs the outcome and activates the app, or, if the SDK is already started,
 * only records an app activation.
 */
using Facebook.Unity;
using UnityEngine;

namespace Common {
    public class GameFacebookSDK : MonoBehaviour
    {
        public static GameFacebookSDK Instance;

        static GameFacebookSDK() {
            GameObject go = new GameObject("GameFacebookSDK");
            Instance = go.AddComponent<GameFacebookSDK>();
            DontDestroyOnLoad(go);
        }

        public void Init() {
            if (!FB.IsInitialized) {
                // Initialize the Facebook SDK
                FB.Init(InitCallback, OnHideUnity);
            } else {
                // Already initialized, signal an app activation App Event
                FB.ActivateApp();
            }
        }

        private void InitCallback() {
            if (FB.IsInitialized) {
                UnityEngine.Debug.Log("Initialized the Facebook SDK");
                FB.ActivateApp();
            } else {
                UnityEngine.Debug.Log("Failed to Initialize the Facebook SDK");
            }
        }

        private void OnHideUnity(bool isGameShown) {
        }
    }
}
