/*
 * Builds the ball skin list, one instantiated prefab row per skin in GameSkinManager, and sets
 * each row's state from stored unlock flags, the player's passed level and the current skin ID.
 * Rows call back into OnItemClick, which selects an unlocked skin or raises a buy or
 * not-enough-coins event for a buyable one. StartUIController listens for those events. The whole
 * list is destroyed and rebuilt when the language changes or a purchase succeeds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using EasyMessageSystem;

public class BallSkinsListController : MessageSystemBehaviour
{

    public GameObject ItemPrefab;
    public Transform ItemsContainer;

    /// <summary>
    /// Holds every row created by GenerateItems so that RemoveItems can destroy them; it is cleared
    /// on each rebuild.
    /// </summary>
    public List<BallSkinsListItem> Items = new List<BallSkinsListItem>();

    private void Awake()
    {
        // Both events rebuild the list, so labels use the new language and a bought skin shows as
        // unlocked and selected.
        RegisterEvent("Common.UpdateGameLanguage", RefreshList);
        RegisterEvent("BallStyle.OnBuyBallStyleSuccess", RefreshList);
    }

    void Start()
    {
        GenerateItems();
    }

    private void RefreshList(EventMessage msg)
    {
        RemoveItems();
        GenerateItems();
    }

    private void RemoveItems()
    {
        foreach (var item in Items)
        {
            Destroy(item.gameObject);
        }
        Items.Clear();
    }

    private void GenerateItems()
    {
        string currentlanguage = GameDataManager.Instance.GetStringValue("GameDataManager.Language");
        // Enum.Parse throws if the stored language string is not a SystemLanguage member name.
        SystemLanguage systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), currentlanguage);
        string currentSkinID = GameDataManager.Instance.GetStringValue("GameDataManager.CurrentBallSkin");
        foreach (BallSkin skin in GameSkinManager.Instance.BallSkins.Skins.Values)
        {
            GameObject itemRoot = Instantiate(ItemPrefab);
            itemRoot.SetActive(true);
            // Setting parent keeps the world scale, so localScale is reset afterwards to undo any
            // scale the container applies.
            itemRoot.transform.parent = ItemsContainer;
            itemRoot.transform.localScale = Vector3.one;
            BallSkinsListItem itemController = itemRoot.GetComponent<BallSkinsListItem>();
            Items.Add(itemController);
            itemController.Init(skin, systemLanguage);
            // A locked skin shows its price if buyable and otherwise a level label. An unlocked
            // skin gets the selected label only when it matches the stored current skin ID.
            if (!DidBallSkinUnlock(skin))
            {
                if (CanBuyTheSkin(skin))
                {
                    itemController.SetWaitForBuyStatus();
                }
                else
                {
                    itemController.SetUnknowStatus();
                }
            }
            else
            {
                if (currentSkinID.Equals(skin.ID))
                {
                    itemController.SetSelectStatus(true);
                }
            }
        }
    }

    private bool DidBallSkinUnlock(BallSkin skin)
    {
        // Unlock flags are stored per skin under a key suffixed with the skin ID, and default to
        // false.
        return GameDataManager.Instance.GetBoolValue("GameDataManager.UnlockBallSkin-" + skin.ID, false);
    }

    private bool CanBuyTheSkin(BallSkin skin)
    {
        int skinUnlockLevel = 0;
        // Finds the level whose reward is this skin. A skin missing from the table keeps level 0
        // and so counts as buyable.
        foreach (int level in GameSkinManager.LevelRewardSkinData.Keys)
        {
            if (skin.ID.Equals(GameSkinManager.LevelRewardSkinData[level]))
            {
                skinUnlockLevel = level;
                break;
            }
        }
        // NextLevel is the level to play, so one less is the last passed level. For example,
        // NextLevel 6 gives 5, which meets a skin rewarded at level 5.
        int passedLevel = GameDataManager.Instance.GetIntValue("GameDataManager.NextLevel") - 1;
        if (passedLevel >= skinUnlockLevel)
        {
            return true;
        }

        return false;
    }

    public void OnItemClick(BallSkinsListItem item)
    {
        if (DidBallSkinUnlock(item.Skin))
        {
            // Clearing first leaves only the clicked row marked as selected.
            CancelAllItemsSelectedStatus();
            item.SetSelectStatus(true);
            GameDataManager.Instance.SetStringValue("GameDataManager.CurrentBallSkin", item.Skin.ID);
        }
        else
        {
            // Clicking a locked skin that is not yet reachable by level does nothing.
            if (CanBuyTheSkin(item.Skin))
            {
                int haveCoins = GameDataManager.Instance.GetIntValue("GameDataManager.Coins");
                int skinPrice = item.Skin.Price;
                if (haveCoins >= skinPrice)
                {
                    // StartUIController.OnBuyBallStyleBtnClick checks the price again before coins
                    // are spent.
                    EventManager.instance.notify("BallStyle.ShowBuyDialog", new EventMessage(item.Skin));
                }
                else
                {
                    EventManager.instance.notify("BallStyle.ShowNotEnoughCoinsDialog", new EventMessage(item.Skin));
                }
            }
        }
    }

    public void CancelAllItemsSelectedStatus()
    {
        foreach (var item in Items)
        {
            // Only unlocked rows are touched, because SetSelectStatus(false) hides the shared
            // label that locked rows use for their price or level.
            if (DidBallSkinUnlock(item.Skin))
            {
                item.SetSelectStatus(false);
            }
        }
    }
}
