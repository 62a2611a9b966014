/*
 * Plays a mask transition around scene changes, on an object that persists across loads. LoadScene
 * stores the target and shrinks the mask to zero over half a second. iTween then calls
 * OnShowFinish, which loads the scene asynchronously; once loading ends, Hide grows the mask to
 * 2000 and OnHideFinish turns both mask objects off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour {

    public static Loading Instance = new Loading();

    public GameObject Mask;
    public GameObject Masked;

    bool CanPlayAni;

    string TargetSceneName;

    public Loading() {
        
    }

    void Awake () {
        if(Instance != null) {
            DestroyImmediate(gameObject);
        } else {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        CanPlayAni = true;
    }

    IEnumerator LoadSceneAsync(System.Action onLoaded) {
        AsyncOperation async = SceneManager.LoadSceneAsync(TargetSceneName);
        yield return async;
        onLoaded();
    }

    public void LoadScene(string sceneName) {

        if(CanPlayAni) {
            TargetSceneName = sceneName;
            Show();
        } else {
            SceneManager.LoadScene(sceneName);
        }

    }

    public void Show() {
        Mask.SetActive(true);
        Masked.SetActive(true);

        Hashtable args = new Hashtable();
        args.Add("x", 0);
        args.Add("y", 0);
        args.Add("z", 0);

        args.Add("time", 0.5f);
        // ignoretimescale keeps the tween running even when the game is paused with a timeScale of
        // 0.
        args.Add("ignoretimescale", true);

        args.Add("oncompletetarget", gameObject);
        // iTween finds the completion handler by name on oncompletetarget, so renaming
        // OnShowFinish or OnHideFinish breaks the chain without any compile error.
        args.Add("oncomplete", "OnShowFinish");

        iTween.ScaleTo(Mask, args);
    }

    void OnShowFinish() {
        StartCoroutine(LoadSceneAsync(Hide));
    }

    public void Hide() {
        Hashtable args = new Hashtable();
        args.Add("x", 2000);
        args.Add("y", 2000);
        args.Add("z", 2000);

        args.Add("time", 0.5f);
        args.Add("ignoretimescale", true);

        args.Add("oncompletetarget", gameObject);
        args.Add("oncomplete", "OnHideFinish");

        iTween.ScaleTo(Mask, args);
    }

    void OnHideFinish() {
        Mask.SetActive(false);
        Masked.SetActive(false);
    }

}
