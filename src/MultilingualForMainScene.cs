/*
 * Sets the main scene's loading label from the current language's text table.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultilingualForMainScene : Multilingual {

    public Text LableLoading;

    protected override void UpdateGameLanguage()
    {
        LableLoading.text = GetTextByTextID("loading");
    }
}
