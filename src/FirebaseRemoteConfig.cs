/*
 * Loads Firebase Remote Config for a game and tells the caller once fetched values are active. A
 * subclass supplies the local defaults, which init registers before anything else so reads return
 * them until a fetch is activated. When fetchDataAtOnce is true, init checks Firebase dependencies
 * asynchronously; if they are available, it marks the component initialized and starts a fetch.
 * FetchComplete activates the fetched values only when the SDK reports a successful last fetch,
 * and then runs the stored callback once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Firebase;
using Firebase.RemoteConfig;
using System.Threading.Tasks;

public abstract class FirebaseRemoteConfig : MonoBehaviour
{
    /// <summary>
    /// Holds UnavailableOther until the dependency check task finishes and overwrites it.
    /// </summary>
    DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;
    /// <summary>
    /// Set by each FetchDataAsync call and cleared after it runs, so a callback fires at most once
    /// per fetch.
    /// </summary>
    private System.Action onFetchDataSuccess = null;

    [HideInInspector]
    public bool isFirebaseInitialized = false;

    /// <summary>
    /// With fetchDataAtOnce false, only the defaults are registered and nothing is fetched; the
    /// caller must call FetchDataAsync itself.
    /// </summary>
    public void init(System.Action onFetchDataSuccess = null, bool fetchDataAtOnce = true) {
        Firebase.RemoteConfig.FirebaseRemoteConfig.SetDefaults(getDefaults());
        if (fetchDataAtOnce)
        {
            Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
            {
                dependencyStatus = task.Result;
                if (dependencyStatus == Firebase.DependencyStatus.Available)
                {
                    InitializeFirebase();
                    FetchDataAsync(onFetchDataSuccess);
                }
                else
                {
                    UnityEngine.Debug.Log(
                      "Could not resolve all Firebase dependencies: " + dependencyStatus);
                }
            });
        }
    }
    public abstract Dictionary<string, object> getDefaults();
    /// <summary>
    /// Only reached when the dependency check reports Available.
    /// </summary>
    void InitializeFirebase()
    {
        Debug.Log("RemoteConfig configured and ready!");
        isFirebaseInitialized = true;
    }

    public Task FetchDataAsync(System.Action onFetchDataSuccess = null)
    {
        this.onFetchDataSuccess = onFetchDataSuccess;
        Debug.Log("Fetching data...");
        Task fetchTask = Firebase.RemoteConfig.FirebaseRemoteConfig.FetchAsync();
        // The continuation runs whether the fetch succeeded, faulted or was canceled, so
        // FetchComplete must check the outcome itself.
        return fetchTask.ContinueWith(FetchComplete);
    }


    void FetchComplete(Task fetchTask)
    {
        if (fetchTask.IsCanceled)
        {
            Debug.Log("Fetch canceled.");
        }
        else if (fetchTask.IsFaulted)
        {
            Debug.Log("Fetch encountered an error.");
        }
        else if (fetchTask.IsCompleted)
        {
            Debug.Log("Fetch completed successfully!");
        }

        // Activation depends on the SDK's recorded LastFetchStatus rather than the task state
        // logged above.
        var info = Firebase.RemoteConfig.FirebaseRemoteConfig.Info;
        switch (info.LastFetchStatus)
        {
            case LastFetchStatus.Success:
                // Fetched values reach GetValue only after activation, so the callback is invoked
                // after this call to see the new values.
                Firebase.RemoteConfig.FirebaseRemoteConfig.ActivateFetched();
                Debug.Log(String.Format("Remote data loaded and ready (last fetch time {0}).",
                               info.FetchTime));
                onActivateFetchedFinish();
                break;
            case LastFetchStatus.Failure:
                switch (info.LastFetchFailureReason)
                {
                    case FetchFailureReason.Error:
                        Debug.Log("Fetch failed for unknown reason");
                        break;
                    case FetchFailureReason.Throttled:
                        Debug.Log("Fetch throttled until " + info.ThrottledEndTime);
                        break;
                }
                break;
            case LastFetchStatus.Pending:
                Debug.Log("Latest Fetch call still pending.");
                break;
        }
    }
    void onActivateFetchedFinish() {
        if (onFetchDataSuccess != null) {
			onFetchDataSuccess();
            // Cleared so a repeated activation runs no stale callback.
            onFetchDataSuccess = null;
        }
    }
}
