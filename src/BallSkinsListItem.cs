/*
 * Displays one ball skin row. Init loads the skin's sprite and stores the language, then the
 * controller puts the row into a selected, buyable or locked state. All three states use one
 * shared label object, so hiding it for one state also hides what another state showed. Clicks are
 * forwarded to the controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallSkinsListItem : MonoBehaviour
{
    public BallSkinsListController BallSkinsListControllerRef;
    public GameObject Lable;
    public Text LableText;
    public Image SkinImg;
    public GameObject PriceObj;
    public Text CoinsText;
    public Material SkinImgMaterialOnUnknow;
    public SystemLanguage CurrentLanguage;

    [HideInInspector]
    public BallSkin Skin;

    public void Init(BallSkin Skin, SystemLanguage language)
    {
        this.Skin = Skin;

        // The sprite is looked up by skin name under Resources; a missing asset leaves the image
        // without a sprite.
        Sprite spt = Resources.Load<Sprite>("Res/BallSkin/" + Skin.Name);
        SkinImg.sprite = spt;

        CurrentLanguage = language;
    }

    public void SetSelectStatus(bool selected)
    {
        if (selected)
        {
            Lable.SetActive(true);
            LableText.text = GetTextByTextID("selected");
        }
        else
        {
            Lable.SetActive(false);
        }
    }

    public void OnClick()
    {
        BallSkinsListControllerRef.OnItemClick(this);
    }

    public void SetUnknowStatus()
    {
        Color color = SkinImg.color;
        // Tints the image with a fixed grey and swaps its material to mark the skin as locked.
        ColorUtility.TryParseHtmlString("#454849", out color);
        SkinImg.color = color;
        SkinImg.material = SkinImgMaterialOnUnknow;

        Lable.SetActive(true);
        // Looks up the level that rewards this skin and shows it, such as "level 5" in the current
        // language. It shows 0 if the skin is not in the table.
        int skinUnlockLevel = 0;
        foreach (int level in GameSkinManager.LevelRewardSkinData.Keys)
        {
            if (GameSkinManager.LevelRewardSkinData[level].Equals(Skin.ID))
            {
                skinUnlockLevel = level;
                break;
            }
        }
        LableText.text = GetTextByTextID("level") + " " + skinUnlockLevel;
    }

    public void SetWaitForBuyStatus()
    {
        Lable.SetActive(true);
        // Hides the text but keeps its parent label active, so only the price object shows.
        LableText.gameObject.SetActive(false);
        PriceObj.SetActive(true);
        CoinsText.text = Skin.Price.ToString();
    }

    protected string GetTextByTextID(string id)
    {
        // Text is found first by the stored language and then by ID in GameLanguagesManager's
        // configs.
        return GameLanguagesManager.Instance.LanguageConfigs[CurrentLanguage][id];
    }
}
