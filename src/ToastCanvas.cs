/*
 * Shows a short text toast, kept across scene loads, and hides it after a delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToastCanvas : MonoBehaviour
{
    public static ToastCanvas Instance;

    public GameObject Toast;
    public Text ToastText;

    private int ShowCounter;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Instance = this;
    }

    public void Show(string str, float time = 2)
    {
        ToastText.text = str;
        Toast.SetActive(true);

        // Counts pending hide timers, and only the last one hides the toast. Shows at 0 s and 1 s
        // with 2 s each keep the toast visible until 3 s.
        ShowCounter ++;
        StartCoroutine(CoroutineHelper.CoroutineDelay(time, () =>
        {
            ShowCounter --;
            if(ShowCounter == 0)
            {
                Toast.SetActive(false);
            }
        }));
    }
}
