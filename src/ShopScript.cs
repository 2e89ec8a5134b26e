/*
 * Connects the game to the Soomla store. Start initializes the store with ShopItemAssets if Soomla
 * has not done so already. The virtual OnStore handlers react to store events with localized
 * dialogs and header coin updates. The remaining methods check balances and start purchases or
 * upgrades through StoreInventory. The three id arrays are parallel and indexed by ball id, so
 * entry i in each refers to the same ball. Subclasses can override the virtual members.
 */
using System;
using Soomla;
using Soomla.Store;
using System.Text.RegularExpressions;
using UnityEngine;

public class ShopScript : MonoBehaviour
{
    /// <summary>
    /// Base store ids of the eight balls, indexed by ball id. The order must match
    /// ballLevel1ItemIds and ballFragmentIds.
    /// </summary>
    public static readonly string[] ballItemIds = {
            "ninja_ball",
            "bomb_ball",
            "snow_ball",
            "drill_ball",
            "rocket_ball",
            "fairy_ball",
            "magnet_ball",
            "fighter_ball"
    };

    /// <summary>
    /// Level 1 upgrade ids in the same ball order. canAffordBallUpgrade uses them when the store
    /// reports no next upgrade.
    /// </summary>
    public static readonly string[] ballLevel1ItemIds = {
        "ninja_ball_lv_1",
        "bomb_ball_lv_1",
        "snow_ball_lv_1",
        "drill_ball_lv_1",
        "rocket_ball_lv_1",
        "fairy_ball_lv_1",
        "magnet_ball_lv_1",
        "fighter_ball_lv_1" 
    };

    /// <summary>
    /// Fragment item ids in the same ball order. hasEnoughFragments reads their balances.
    /// </summary>
    public static readonly string[] ballFragmentIds = {
        "ninja_fragment",
        "bomb_fragment",
        "snow_fragment",
        "drill_fragment",
        "rocket_fragment",
        "fairy_fragment",
        "magnet_fragment",
        "fighter_fragment"
    };

    /// <summary>
    /// Categories returned by getItemType and switched on in OnStoreItemPurchased.
    /// </summary>
    protected const string ITEM_TYPE_UNKNOWN = "unknown";
    protected const string ITEM_TYPE_BALL = "ball";
    protected const string ITEM_TYPE_BALL_UPGRADE = "ball_upgrade";

    protected virtual void Start()
    {
        // soomla will initialize automatically in awake 
        // so just check if soomla initialized
        if (!SoomlaStore.Initialized)
        {
            SoomlaStore.Initialize(new ShopItemAssets());  
        }
    }

    protected virtual void OnDestroy()
    {
        // NOTHING
    }

    public virtual void OnStoreItemPurchaseStarted(PurchasableVirtualItem pvi)
    {
    }

    public virtual void OnStoreItemPurchased(PurchasableVirtualItem pvi, string payload)
    {
        // Items are classified by id suffix, so a base ball id and its level ids take different
        // branches.
        var itemType = getItemType(pvi.ItemId);
        int costAmount = 0;

        switch (itemType)
        {
            case ITEM_TYPE_BALL:
                // The price is converted to an int here and captured by the callback. The header
                // indicator is reduced by that amount only after the player closes the dialog.
                costAmount = Convert.ToInt32(pvi.PurchaseType.GetPrice());
                DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["unlock_success"]);
                DialogIndicator.instance.SetContent(LocalizationManager.GetReplacableString("ball_unlocked", LocalizationManager.dictionary[pvi.Name]));
                DialogIndicator.instance.ShowDialog(delegate
                {
                    // Update GUI
                    HeaderUIManager.instance.headerCoinIndicator.AddTargetNumber(-costAmount);
                    HeaderUIManager.instance.Refresh();
                });
                break;

            case ITEM_TYPE_BALL_UPGRADE:
                costAmount = Convert.ToInt32(pvi.PurchaseType.GetPrice());
                DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["upgrade_success"]);
                // The description is passed as the second replacement value of the ball_upgraded
                // string.
                DialogIndicator.instance.SetContent(LocalizationManager.GetReplacableString("ball_upgraded", LocalizationManager.dictionary[pvi.Name], pvi.Description));
                DialogIndicator.instance.ShowDialog(delegate
                {
                    // Update GUI
                    HeaderUIManager.instance.headerCoinIndicator.AddTargetNumber(-costAmount);
                    HeaderUIManager.instance.Refresh();
                });
                break;

            // Other ids, such as good_revive, show no dialog and leave the header unchanged.
            default:
                // NOTHING
                break;
        }
    }

    public virtual void OnStoreGoodUpgrade(VirtualGood good, UpgradeVG currentUpgrade)
    {
        // NOTHING
    }

    public virtual void OnStoreUnexpectedStoreError(int errorCode)
    {
        // The errorCode is not shown; every store error produces the same localized message.
        DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], LocalizationManager.dictionary["unexpected_error"]);
    }

    // Utilitles

    public bool CanAffordRevive()
    {
        return StoreInventory.CanAfford("good_revive");
    }

    public bool canAffordBall(int ballId)
    {
        // ballId must be from 0 to 7, or the array lookup throws.
        var itemId = ballItemIds[ballId];
        return StoreInventory.CanAfford(itemId);
    }

    public bool canAffordBallUpgrade(int ballId)
    {
        var itemId = ballItemIds[ballId];
        // A null or empty result means the ball has no upgrades yet, so the level 1 id is checked
        // instead.
        string nextUpgradeItemId = StoreInventory.GetGoodNextUpgrade(itemId); 
        
        // Check if this ball has upgraded before
        // If not, the next upgrade should be lv_1
        if (string.IsNullOrEmpty(nextUpgradeItemId))
        {
            nextUpgradeItemId = ballLevel1ItemIds[ballId];
        }

        return StoreInventory.CanAfford(nextUpgradeItemId);
    }

    public bool hasEnoughFragments(int ballId, bool isUnlock = false)
    {
        var itemId = ballFragmentIds[ballId];
        var numOwned = StoreInventory.GetItemBalance(itemId);
        // Unlock and upgrade need different fragment counts, so isUnlock is passed through.
        var numRequired = GetRequireFragmentsNum(ballId, isUnlock);
        return (numOwned >= numRequired);
    }

    public int GetRequireFragmentsNum(int ballId, bool isUnlock = false)
    {
        var itemId = ballItemIds[ballId];
        // The second column of masterBallData gives the key into the cost table.
        string type = Game.instance.masterBallData[ballId, 1];
        Config.CatballCosts catBallCost;
        if (isUnlock)
        {
            catBallCost = Config.Instance._catballCosts[type][0];
        }
        else
        {
            int level = StoreInventory.GetGoodUpgradeLevel(itemId);
            // Reads the cost entry for the next level, clamped to index 5. Level 2 reads entry 3,
            // level 5 or above reads entry 5, and unlocking reads entry 0.
            catBallCost = Config.Instance._catballCosts[type][Mathf.Clamp(level+1, 0, 5)];
        }
        
        return catBallCost.fragment;
    }

    // ==== INTERACT WITH SOOMLA ====

    public int PurchaseRevive()
    {
        // Takes half the stage coins, rounded down. With 7 coins, 3 are removed, 4 remain, and 3
        // is returned.
        int coinAmount = Game.instance.stagePlayData.StageCoin / 2;
        Game.instance.stagePlayData.StageCoin -= coinAmount;
        
        return coinAmount;
    }

    public virtual void PurchaseBall(int id)
    {
        // Ids past the end of ballItemIds get error_1 before any array lookup.
        if (ballItemIds.Length <= id)
        {
            DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], LocalizationManager.dictionary["error_1"]);
            return;
        }

        var itemId = ballItemIds[id];

        // check if this ball balance is enough
        if (!StoreInventory.CanAfford(itemId))
        {
            DialogIndicator.instance.ShowNoEnoughCoinDialog();
            return;
        }

        // A positive balance means the ball is already owned, so it is not bought again and
        // error_4 is shown.
        if (StoreInventory.GetItemBalance(itemId) > 0)
        {
            DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], LocalizationManager.dictionary["error_4"]);
            return;
        }

        // Update Gui
        HeaderUIManager.instance.headerCoinIndicator.AddTargetNumber(-1);
        HeaderUIManager.instance.Refresh();

        StoreInventory.BuyItem(itemId);        
    }

    public virtual void PurchaseBallLevelup(int id)
    {
        if (ballItemIds.Length <= id)
        {
            DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], LocalizationManager.dictionary["error_1"]);
            return;
        }

        var itemId = ballItemIds[id];

        // Upgrades stop at level 5, as checked by isMaxLevelBall.
        if (isMaxLevelBall(itemId))
        {
            DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], LocalizationManager.dictionary["error_5"]);
            return;
        }

        try
        {
            // UpgradeGood reports a shortfall by throwing InsufficientFundsException. The catch
            // shows the no-coin dialog and returns before the header is touched.
            StoreInventory.UpgradeGood(itemId);   
        }
        catch (InsufficientFundsException)
        {
            DialogIndicator.instance.ShowNoEnoughCoinDialog();         
            return;
        }

        // Update Gui
        HeaderUIManager.instance.headerCoinIndicator.AddTargetNumber(-1);
        HeaderUIManager.instance.Refresh();
    }

    // ==== private methods ====

    protected bool isMaxLevelBall(string itemId)
    {
        int upgradeLevel = StoreInventory.GetGoodUpgradeLevel(itemId);
        // A level of 5 or more counts as maxed.
        return (upgradeLevel >= 5 ? true : false);
    }

    protected string getItemType(string itemId)
    {
        // This test runs first. Ids ending in _ball, such as bomb_ball, are base balls.
        // bomb_ball_lv_2 ends in a digit, so it fails here and reaches the next test.
        Regex ballRe = new Regex(@".*_ball$");
        if (ballRe.IsMatch(itemId))
        {
            return ITEM_TYPE_BALL;
        }

        // Matches ids ending in _ball_lv_ followed by digits, such as snow_ball_lv_3.
        Regex ballUpgradeRe = new Regex(@"^.*_ball_lv_\d+$");
        if (ballUpgradeRe.IsMatch(itemId))
        {
            return ITEM_TYPE_BALL_UPGRADE;
        }

        return ITEM_TYPE_UNKNOWN;
    }

}
