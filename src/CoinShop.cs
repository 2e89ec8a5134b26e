/*
 * Runs the shop panel: it fills the fragment, item, ruby and coin sections and starts purchases
 * through the Soomla store, with ruby packs first going through the U8SDKInterface payment call.
 * Store results come back through StoreEvents handlers, which update player data, show a result
 * dialog and refresh the header and boxes once the dialog is dismissed. The handlers are assigned
 * in Start and ShowShopMenu and replaced with empty delegates in HideShopMenu and OnDestroy, so
 * callbacks arriving while the shop is hidden are dropped. Two fragment boxes are drawn daily from
 * fixed ball lists and kept in PlayerPrefs under per-user keys. They can be redrawn for rubies, at
 * a price that rises with the day's refresh count, or by watching an ad on a cooldown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;
using System.Linq;

public class CoinShop : ShopScript
{
    /// <summary>
    /// Prefix for the Item1 to Item3 price buttons that OnStoreMarketItemsRefreshFinished updates,
    /// resolved relative to this transform.
    /// </summary>
    const string PATH_ITEM = "ScrollRect/Content/";

    /// <summary>
    /// Pack sizes indexed in step with coinPackItemIds, so index 0 is the amount for "coin_pack_0".
    /// The coin branch of Purchase reads both arrays with the same index, so their order must
    /// match.
    /// </summary>
    protected static int[] coin = new int[] { 
		ShopItemAssets.COIN_NUM_COIN_PACK_0,
		ShopItemAssets.COIN_NUM_COIN_PACK_1,
		ShopItemAssets.COIN_NUM_COIN_PACK_2,
		ShopItemAssets.COIN_NUM_COIN_PACK_3};

    protected static string[] coinPackItemIds = new string[] { "coin_pack_0", "coin_pack_1", "coin_pack_2", "coin_pack_3" };

    /// <summary>
    /// Index 0 here and in rubyPackItemIds is ruby_pack_1. Purchase maps id 31 to index 0.
    /// </summary>
    protected static int[] rubyNums = new int[] { 
		ShopItemAssets.RUBY_NUM_RUBY_PACK_1,
		ShopItemAssets.RUBY_NUM_RUBY_PACK_2,
		ShopItemAssets.RUBY_NUM_RUBY_PACK_3 };

    protected static string[] rubyPackItemIds = new string[] { "ruby_pack_1", "ruby_pack_2", "ruby_pack_3" };

    /// <summary>
    /// This array and the three that follow are parallel. Index i names the same pack, the good it
    /// fills, the dictionary key of its over-limit error and that good's cap. Purchase reads all
    /// four with one index.
    /// </summary>
    protected static int[] singleUseVGPackItemNums = new int[] { 
		ShopItemAssets.STAMINA_NUM_STAMINA_PACK_1, 
		ShopItemAssets.REVIVE_NUM_REVIVE_PACK_1, 
		ShopItemAssets.TIME_REVIVE_NUM_REVIVE_PACK_1 };

    protected static string[] singleUseVGPackItemIDs = new string[] { "stamina_pack_1", "revive_pack_1", "time_revive_pack_1" };

    protected static string[] singleUseVGItemIDs = new string[] { "good_stamina", "good_revive", "good_time_revive" };

    protected static string[] singleUseVGPackItemMaxErrors = new string[] { "error_7", "error_9", "error_12" };

    /// <summary>
    /// Caps checked before a pack purchase. With a balance of 95 and a pack of 5, 95 + 5 = 100 &gt;
    /// 99, so the error dialog is shown and nothing is bought.
    /// </summary>
    protected static int[] singleUseVGItemMaxNums = new int[] { 99, 99, 99 };

    /// <summary>
    /// Candidate ball ids for each fragment box. The chosen id indexes ballFragmentIds,
    /// ShopItemAssets.FRAGMENT_BOX_STOCK_NUMS and FRAGMENT_PRICES, so every entry must be a valid
    /// index into all three.
    /// </summary>
    protected static int[] availableBallIdsInBox1 = new int[] { 4, 7 };
    protected static int[] availableBallIdsInBox2 = new int[] { 1, 2 };

    /// <summary>
    /// Base PlayerPrefs keys, each passed through GenUserKey. The box keys store the ball id drawn
    /// for box 1 and box 2. The stock prefix is followed by a fragment id and stores that
    /// fragment's remaining stock.
    /// </summary>
    static string[] fragmentBoxKeys = new string[] {"f_box_1", "f_box_2"};
    static string fragmentBoxStockKeyPrefix = "f_box_s_";
    static string fragmentRefreshedAtKey = "f_box_refreshed_at";

    /// <summary>
    /// The count sets the ruby price of the next refresh. The date holds the yyyyMMdd day on which
    /// the count and boxes were last reset.
    /// </summary>
    static string fragmentBoxStockRefreshCountKey = "f_box_refresh_count";
    static string fragmentBoxStockRefreshDateKey = "f_box_refresh_date";

    private Transform tr;

    private Transform fragmentBox1Tr;
    private Transform fragmentBox2Tr;
    private Transform fragmentRefreshTr;
    private GameObject fragmentRefreshBtn;
    private GameObject fragmentRefreshAdBtn;

    private Transform itemBox1Tr;
    private Transform itemBox2Tr;
    private Transform itemBox3Tr;

    private Transform rubyBox1Tr;
    private Transform rubyBox2Tr;
    private Transform rubyBox3Tr;

    private Transform coinBox1Tr;
    private Transform coinBox2Tr;
    private Transform coinBox3Tr;

    ProcessingPanel processingPanel;

    private Animator animator;

    /// <summary>
    /// Gates ShowShopMenu. Start sets it true before any market refresh result arrives, and
    /// OnStoreMarketItemsRefreshFinished sets it true again.
    /// </summary>
    private bool isMarketItemRefreshed;
    private int purchasingFragmentBoxId;
    protected Transform viewAdButton;
    /// <summary>
    /// Written by ActivePanel and DeactivePanel. Update reads it to decide when to start the
    /// once-per-second refresh timer.
    /// </summary>
    private bool isPanelActive;

    /// <summary>
    /// Singleton reference set in Awake, so with several instances the one that woke last is
    /// returned.
    /// </summary>
    static private CoinShop _instance;
	static public CoinShop instance {
		get {
			return _instance;
		}
	}

	/// <summary>
	/// Caches the section transforms that the Init methods reuse. Each lookup depends on the exact
	/// child names under ScrollRect/Content, and a missing Fragments/Refresh child makes the
	/// chained Find calls throw here.
	/// </summary>
	void Awake() {
		_instance = this;
        tr = transform;
        Transform content = tr.Find("ScrollRect/Content");

        animator = tr.parent.GetComponent<Animator>();

        fragmentBox1Tr = content.Find("Fragments/Box1");
        fragmentBox2Tr = content.Find("Fragments/Box2");
        fragmentRefreshTr = content.Find("Fragments/Refresh");
        fragmentRefreshBtn = fragmentRefreshTr.Find("Button").gameObject;
        fragmentRefreshAdBtn = fragmentRefreshTr.Find("AdButton").gameObject;


        itemBox1Tr = content.Find("Items/Box1");
        itemBox2Tr = content.Find("Items/Box2");
        itemBox3Tr = content.Find("Items/Box3");
        
        rubyBox1Tr = content.Find("Rubys/Box1");
        rubyBox2Tr = content.Find("Rubys/Box2");
        rubyBox3Tr = content.Find("Rubys/Box3");

        coinBox1Tr = content.Find("Coins/Box1");
        coinBox2Tr = content.Find("Coins/Box2");
        coinBox3Tr = content.Find("Coins/Box3");
	}

    /// <summary>
    /// Order matters here. The panel text and processing panel are set up before base.Start, the
    /// store handlers are assigned before the market refresh is requested so its result reaches
    /// OnStoreMarketItemsRefreshFinished, and the panel is hidden before CheckDate may redraw the
    /// fragment boxes.
    /// </summary>
    protected override void Start()
    {
        isMarketItemRefreshed = true;
        InitPanel();
        processingPanel = transform.parent.FindChild("Panel_process").GetComponent<ProcessingPanel>();

        base.Start();

	    // Plain assignment replaces whatever handler was set before rather than adding to it.
	    StoreEvents.OnUnexpectedStoreError = OnStoreUnexpectedStoreError;
        StoreEvents.OnMarketPurchase = OnStoreMarketPurchase;
        StoreEvents.OnMarketPurchaseCancelled = OnStoreMarketPurchaseCancelled;
        StoreEvents.OnMarketItemsRefreshFinished = OnStoreMarketItemsRefreshFinished;
        StoreEvents.OnItemPurchased = OnStoreItemPurchased;

        SoomlaStore.RefreshMarketItemsDetails();

        DeactivePanel();
        CheckDate();
    }

    /// <summary>
    /// Compares today's local date, formatted as yyyyMMdd, with the stored one. When no date is
    /// stored the empty default never matches, so the first run also counts as a new day. On a new
    /// day the boxes are redrawn with fresh stock, the date is saved and the paid refresh count
    /// returns to 0, which resets the refresh price.
    /// </summary>
    void CheckDate() {
        var n = System.DateTime.Now;
        string nowStr = n.ToString("yyyyMMdd");
        var lastRefreshDate = PlayerPrefs.GetString(GenUserKey(fragmentBoxStockRefreshDateKey), string.Empty);
        if (nowStr != lastRefreshDate) {
            InitFragments(true);
            PlayerPrefs.SetString(GenUserKey(fragmentBoxStockRefreshDateKey), nowStr);
            string k = GenUserKey(fragmentBoxStockRefreshCountKey);
            PlayerPrefs.SetInt(k, 0);
        }
    }

    /// <summary>
    /// Scopes a PlayerPrefs key to the logged-in account by appending "." and its openId, and
    /// returns the key unchanged when nobody is logged in. Stock keys are built as
    /// GenUserKey(prefix) + fragmentId, so the user part sits between the prefix and the fragment
    /// id. Every read and write of the same value must compose its key in that same order.
    /// </summary>
    string GenUserKey(string s) {
        if (U8Controller.hasLogined && U8Controller.Instance.UserInfo != null) {
            s += "." + U8Controller.Instance.UserInfo.openId;
        }
        return s;
    }

    // Update is called once per frame
    void Update() {
        // The IsInvoking check keeps the repeat from being scheduled twice. Once it is running,
        // nothing here cancels it, because isPanelActive only decides when to start it.
        if (isPanelActive && !IsInvoking("UpdateFragmentsRefreshTimer")) {
            InvokeRepeating("UpdateFragmentsRefreshTimer", 0f, 1f);
        }
    }

    /// <summary>
    /// Hides only the direct children. This object stays active, so Update and the invoked timer
    /// keep running.
    /// </summary>
    public void DeactivePanel()
    {
        foreach (Transform child in this.transform)
        {
            child.gameObject.SetActive(false);
        }

        isPanelActive = false;
    }

    public void ActivePanel()
    {
        foreach (Transform child in this.transform)
        {
            child.gameObject.SetActive(true);
        }

        isPanelActive = true;
    }

	/// <summary>
	/// Empty delegates instead of null let the store invoke its events safely after this object is
	/// gone, without reaching a destroyed component.
	/// </summary>
	protected override void OnDestroy()
    {
        StoreEvents.OnUnexpectedStoreError = delegate { };
        StoreEvents.OnMarketPurchase = delegate { };
        StoreEvents.OnMarketPurchaseCancelled = delegate { };
        StoreEvents.OnMarketItemsRefreshFinished = delegate { };
        StoreEvents.OnItemPurchased = delegate { };
        base.OnDestroy();
    }

    /// <summary>
    /// Reads the localized titles by key from LocalizationManager.dictionary, so a missing key
    /// throws KeyNotFoundException.
    /// </summary>
    void InitPanel()
    {
        tr.Find("Base/Header/Fragment/Text").GetComponent<Text>().text = LocalizationManager.dictionary["shop_title_fragments"];
        tr.Find("Base/Header/Item/Text").GetComponent<Text>().text = LocalizationManager.dictionary["shop_title_items"];
        tr.Find("Base/Header/Ruby/Text").GetComponent<Text>().text = LocalizationManager.dictionary["shop_title_rubys"];
        tr.Find("Base/Header/Coin/Text").GetComponent<Text>().text = LocalizationManager.dictionary["shop_title_coins"];
    }

    void InitItem(string productId, string itemName)
    {
    }

    /// <summary>
    /// The id encodes both category and index. 11, 12 and 13 become single-use pack indices 0, 1
    /// and 2. 31, 32 and 33 become ruby pack indices 0, 1 and 2. Any other id is used as the coin
    /// pack index directly, so 0 means "coin_pack_0". A purchase is logged as ShopBuy before the
    /// limit checks run.
    /// </summary>
    public void Purchase(int id)
    {
        ShowProcessing();

        string productId = null;
        if (id >= 10 && id < 20)
        {
            // stamina_pack_1
            // revive_pack_1
            // time_revive_pack_1
            id = id % 10 - 1;
            // Example: id 12 gives 12 % 10 - 1 = 1, which selects "revive_pack_1", "good_revive",
            // "error_9" and a cap of 99.
            productId = singleUseVGPackItemIDs[id];

            EventLog.Save(EventLog.EventType.ShopBuy, productId.ToString());
            string currentGoodId = singleUseVGItemIDs[id];

            if (singleUseVGPackItemNums.Length <= id)
            {
                DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], LocalizationManager.dictionary["error_1"]);

                return;
            }

            int currentItemBalance = StoreInventory.GetItemBalance(currentGoodId);
            // Rejects the purchase when the pack would push the good's balance past its cap,
            // showing that good's own error key.
            if(currentItemBalance + singleUseVGPackItemNums[id] > singleUseVGItemMaxNums[id])
            {
                var errorId = singleUseVGPackItemMaxErrors[id];
                DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], LocalizationManager.dictionary[errorId]);
                return;
            }

            if (!StoreInventory.CanAfford (productId)) {
                DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["error_title"]);
                DialogIndicator.instance.SetContent(LocalizationManager.dictionary["error_13"]);
                DialogIndicator.instance.ShowDialog(delegate { }, false);
                return;
            }
        }
        else if(id >= 30 && id < 40)
        {
            // Example: id 33 gives 33 % 10 - 1 = 2, which selects "ruby_pack_3".
            id = id % 10 - 1;
            productId = rubyPackItemIds[id];

            EventLog.Save(EventLog.EventType.ShopBuy, productId.ToString());

            if (rubyNums.Length <= id)
            {
                DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], LocalizationManager.dictionary["error_1"]);
                return;
            }

            // Keeps the ruby total at 999 or below. A player holding 990 cannot buy a pack that
            // adds 10 or more.
            if (Game.instance.getUserRuby() + rubyNums[id] > 999)
            {
                DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], LocalizationManager.dictionary["error_11"]);
                return;
            }
        }
        else
        {
            // Here id is the raw index into coinPackItemIds and coin.
            productId = coinPackItemIds[id];

            EventLog.Save(EventLog.EventType.ShopBuy, productId.ToString());

            if (coin.Length < id)
            {
                DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], LocalizationManager.dictionary["error_1"]);
                return;
            }

            // Keeps the coin total at 99999999 or below, counting the pack that is about to be
            // added.
            if (Game.instance.getUserCoin() + coin[id] > 99999999)
            {
                DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], LocalizationManager.dictionary["error_2"]);
                return;
            }

            if (!StoreInventory.CanAfford (productId)) {
                DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["error_title"]);
                DialogIndicator.instance.SetContent(LocalizationManager.dictionary["error_13"]);
                DialogIndicator.instance.ShowDialog(delegate { }, false);
                return;
            }
        }

        // Ruby packs are paid through U8SDKInterface first, and StoreInventory.BuyItem runs only
        // in its success callback. All other products are bought straight from the store
        // inventory. Either way, the balance change happens later, in the StoreEvents handlers.
        if(rubyPackItemIds.Contains(productId)) {
            U8PayParams payParams = new U8PayParams();
            PurchasableVirtualItem pvi = StoreInfo.GetPurchasableItemWithProductId(productId);
            MarketItem mi = ((PurchaseWithMarket)pvi.PurchaseType).MarketItem;
            VirtualCurrencyPack vc = (VirtualCurrencyPack)pvi;

            string productDesc = LocalizationManager.GetReplacableString("shop_ruby_pack_desc", new string[] { vc.CurrencyAmount.ToString() });
            string productName = LocalizationManager.GetReplacableString("shop_ruby_pack_name", new string[] { vc.CurrencyAmount.ToString() });
            payParams.buyNum = 1;
            payParams.coinNum = 0;
            payParams.extension = "ext";
            payParams.orderID = string.Empty;
            // The cast to int drops any fractional part of the market price.
            payParams.price = (int)mi.Price;
            payParams.productDesc = productDesc;
            payParams.productId = productId;
            payParams.productName = productName;
            payParams.roleId = "0";
            payParams.roleName = string.Empty;
            // Assigning OnPaySuc replaces any earlier success handler. The closure keeps this
            // call's productId, so a second Pay before the first succeeds would buy the second
            // product.
            U8SDKInterface.Instance.OnPaySuc = delegate {
                StoreInventory.BuyItem(productId);
            };
            U8SDKInterface.Instance.Pay(payParams);
        }
        else {
            StoreInventory.BuyItem(productId);
        }

    }

    /// <summary>
    /// Marks the market as ready and puts the localized price string on the Item1, Item2 and Item3
    /// buttons for coin_pack_1, coin_pack_2 and coin_pack_3, enabling those buttons. Any other
    /// product id in the list is ignored.
    /// </summary>
    public void OnStoreMarketItemsRefreshFinished(List<MarketItem> items)
    {
        isMarketItemRefreshed = true;

        foreach (MarketItem mi in items)
        {
            if (mi.ProductId == "coin_pack_1")
            {
                transform.FindChild( PATH_ITEM + "Item1/Button/Text") .GetComponent<Text>().text = mi.MarketPriceAndCurrency;
                transform.FindChild( PATH_ITEM + "Item1/Button").GetComponent<Button>().interactable = true;
            }
            else
            {
                if (mi.ProductId == "coin_pack_2")
                {
                    transform.FindChild( PATH_ITEM + "Item2/Button/Text").GetComponent<Text>().text = mi.MarketPriceAndCurrency;
                    transform.FindChild( PATH_ITEM + "Item2/Button").GetComponent<Button>().interactable = true;
                }
                else
                {
                    if (mi.ProductId == "coin_pack_3")
                    {
                        transform.FindChild( PATH_ITEM + "Item3/Button/Text").GetComponent<Text>().text = mi.MarketPriceAndCurrency;
                        transform.FindChild( PATH_ITEM + "Item3/Button").GetComponent<Button>().interactable = true;
                    }
                }

            }
        }
    }

    public void OnStoreMarketPurchaseStarted(PurchasableVirtualItem pvi)
    {
    }

    /// <summary>
    /// Ends the processing state so the shop can be used again after the player backs out of a
    /// market purchase.
    /// </summary>
    public void OnStoreMarketPurchaseCancelled(PurchasableVirtualItem pvi)
    {
        HideProcessing();
    }

    /// <summary>
    /// Handles a completed purchase by turning the item id into an amount of one kind. Coin,
    /// stamina, revive and time revive are exclusive branches of one else-if chain. A fragment is
    /// handled in its own block. Each branch saves the data, logs the purchase and shows a dialog
    /// whose close callback refreshes the header and the affected boxes. An unrecognised id leaves
    /// every amount at 0 and only reaches the log upload at the end.
    /// </summary>
    public override void OnStoreItemPurchased(PurchasableVirtualItem pvi, string payload)
    {
        HideProcessing();

        // buys with in-game currency
        int coinGot = 0;
        int staminaGot = 0;
        int reviveGot = 0;
        int timeReviveGot = 0;
        int fragmentGot = 0;
        string extra = string.Empty;

        string itemId = pvi.ItemId;
        switch (itemId)
        {
            case "coin_pack_1": coinGot = ShopItemAssets.CURRENCY_COIN_PACK_1.CurrencyAmount; break;
            case "coin_pack_2": coinGot = ShopItemAssets.CURRENCY_COIN_PACK_2.CurrencyAmount; break;
            case "coin_pack_3": coinGot = ShopItemAssets.CURRENCY_COIN_PACK_3.CurrencyAmount; break;
            case "stamina_pack_1": staminaGot = ShopItemAssets.GOOD_STAMINA_PACK_1.GoodAmount; break;
            case "revive_pack_1": reviveGot = ShopItemAssets.GOOD_REVIVE_PACK_1.GoodAmount; break;
            case "time_revive_pack_1": timeReviveGot = ShopItemAssets.GOOD_TIME_REVIVE_PACK_1.GoodAmount; break;
            case "fighter_fragment":
            case "snow_fragment":
            case "fairy_fragment":
            case "bomb_fragment":
            case "drill_fragment":
            case "rocket_fragment":
            case "ninja_fragment":
            case "magnet_fragment":
                fragmentGot = 1; break;
            default: break;
        }

        // The balance goes into playerData and is saved right away, while the header counter only
        // animates after the player closes the dialog.
        if(coinGot > 0) {
            // add coins
            Game.instance.playerData.item[2] += coinGot;
            Game.instance.saveLocalUserData();

            AchievementManager.Instance.AddAchiveCnt("coin_all", coinGot, true);

            new EventLogData().SaveEventData(EventLogData.EventType.BuyCoin, pvi.ItemId);
            EventLog.Save(EventLog.EventType.ShopBuySuccess, pvi.ItemId.ToString());
            DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["purchase_success"]);
            DialogIndicator.instance.SetContent(LocalizationManager.GetReplacableString("coin_get", new string[] { coinGot.ToString() }));
            DialogIndicator.instance.ShowDialog(delegate {
                HeaderUIManager.instance.headerCoinIndicator.AddTargetNumber(coinGot);
                HeaderUIManager.instance.Refresh();   
            }, false);
        }
        else if(staminaGot > 0) {
            // add stamina
            Game.instance.playerData.item[7] += staminaGot;
            Game.instance.saveLocalUserData();

            new EventLogData().SaveEventData(EventLogData.EventType.BuyStamina, pvi.ItemId);
            EventLog.Save(EventLog.EventType.ShopBuySuccess, pvi.ItemId.ToString());
            DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["purchase_success"]);
            DialogIndicator.instance.SetContent(LocalizationManager.GetReplacableString("stamina_get", new string[] { staminaGot.ToString() }));
            DialogIndicator.instance.ShowDialog(delegate { 
                HeaderUIManager.instance.headerStaminaIndicator.AddTargetNumber(staminaGot);
                HeaderUIManager.instance.RefreshStamina();
                InitItemBoxes();
                HeaderUIManager.instance.Refresh();
            }, false);
        }
        else if(reviveGot > 0) {
            // add revive
            Game.instance.playerData.item[8] += reviveGot;
            Game.instance.saveLocalUserData();

            new EventLogData().SaveEventData(EventLogData.EventType.BuyRevive, pvi.ItemId);
            EventLog.Save(EventLog.EventType.ShopBuySuccess, pvi.ItemId.ToString());
            DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["purchase_success"]);
            DialogIndicator.instance.SetContent(LocalizationManager.GetReplacableString("revive_get", new string[] { reviveGot.ToString() }));
            DialogIndicator.instance.ShowDialog(delegate { 
                InitItemBoxes();
                HeaderUIManager.instance.Refresh();
            }, false);
        }
        else if(timeReviveGot > 0) {
            // add time revive
            Game.instance.saveLocalUserData();

            new EventLogData().SaveEventData(EventLogData.EventType.BuyTimeRevive, pvi.ItemId);
            EventLog.Save(EventLog.EventType.ShopBuySuccess, pvi.ItemId.ToString());
            DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["purchase_success"]);
            DialogIndicator.instance.SetContent(LocalizationManager.GetReplacableString("time_revive_get", new string[] { timeReviveGot.ToString() }));
            DialogIndicator.instance.ShowDialog(delegate { 
                InitItemBoxes();
                HeaderUIManager.instance.Refresh();
            }, false);
        }

        // Buying a fragment uses up one unit of the box's daily stock. PurchaseFragments only
        // checks the stock, so the decrement has to happen here, after the store confirms the
        // purchase.
        if(fragmentGot > 0) {
            new EventLogData().SaveEventData(EventLogData.EventType.BuyFragment, pvi.ItemId);
            EventLog.Save(EventLog.EventType.ShopBuySuccess, pvi.ItemId.ToString());
            // A missing key reads as 0, so the stored stock would become -1. PurchaseFragments
            // treats anything at or below 0 as sold out.
            int fragmentsRest = PlayerPrefs.GetInt(GenUserKey(fragmentBoxStockKeyPrefix) + pvi.ItemId);
            PlayerPrefs.SetInt(GenUserKey(fragmentBoxStockKeyPrefix) + pvi.ItemId, fragmentsRest - 1);
            PlayerPrefs.Save();

            DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["purchase_success"]);
            var n = LocalizationManager.dictionary[pvi.ItemId];
            DialogIndicator.instance.SetContent(
                LocalizationManager.GetReplacableString( "fragment_get", new string[] { fragmentGot.ToString(), n }));
            DialogIndicator.instance.ShowDialog(
                delegate { InitFragments(); HeaderUIManager.instance.Refresh(); },
            false);
        }

        // Runs after every purchase event, including ids that no case above matched.
        Game.instance.logUploader.TryToUploadEventLog();
    }

    /// <summary>
    /// Handles purchases completed through the market, which in this code are the ruby packs.
    /// ShopBuySuccess is logged before the pack is recognised, so any market purchase is logged,
    /// while rubies are added, saved and announced only for the three known pack ids.
    /// </summary>
    public void OnStoreMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
    {
        HideProcessing();

        int rubyGot = 0;
        string k = string.Empty;
        string itemId = pvi.ItemId;
        switch (itemId)
        {
            case "ruby_pack_1": rubyGot = ShopItemAssets.CURRENCY_RUBY_PACK_1.CurrencyAmount; break;
            case "ruby_pack_2": rubyGot = ShopItemAssets.CURRENCY_RUBY_PACK_2.CurrencyAmount; break;
            case "ruby_pack_3": rubyGot = ShopItemAssets.CURRENCY_RUBY_PACK_3.CurrencyAmount; break;
            default: break;
        }

        EventLog.Save(EventLog.EventType.ShopBuySuccess, pvi.ItemId.ToString());

        if(rubyGot > 0) {
            // add rubys
            Game.instance.playerData.item[4] += rubyGot;
            Game.instance.saveLocalUserData();
            new EventLogData().SaveEventData(EventLogData.EventType.BuyRuby, pvi.ItemId);

            DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["purchase_success"]);
            DialogIndicator.instance.SetContent(
                LocalizationManager.GetReplacableString( "ruby_get", new string[] { rubyGot.ToString() }));
            DialogIndicator.instance.ShowDialog(
                delegate { HeaderUIManager.instance.headerRubyIndicator.AddTargetNumber(rubyGot); HeaderUIManager.instance.Refresh();},
            false);
        }

        Game.instance.logUploader.TryToUploadEventLog();
    }

    /// <summary>
    /// Opens the shop on the given tab. If market details have not been received, it requests them
    /// again, shows a connection error and leaves the shop closed. Otherwise it re-renders every
    /// section, assigns the store handlers again (HideShopMenu clears them) and plays the show
    /// animation.
    /// </summary>
    public void ShowShopMenu(int tabIndex)
    {
        // Does nothing when the home screen is not interactive.
        if(!Game.instance.IsHomeInteractive()) return;

        GameObject ballSelectMenuUI = transform.parent.FindChild("Panel_ball").gameObject;
        // Called before the shop's own handlers are assigned below, so the ball shop gives up its
        // claim on the store events first.
        ballSelectMenuUI.GetComponent<BallSelectShop>().UnregistShop();

        if(!isMarketItemRefreshed)
        {
            SoomlaStore.RefreshMarketItemsDetails();
            DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], LocalizationManager.dictionary["store_connect_error"]);
            return;
        }

        ActivePanel();
        InitPanel();
        InitFragments();
        InitItemBoxes();
        InitRubyBoxes();
        InitCoinBoxes();

        StoreEvents.OnUnexpectedStoreError = OnStoreUnexpectedStoreError;
        StoreEvents.OnMarketPurchase = OnStoreMarketPurchase;
        StoreEvents.OnMarketPurchaseCancelled = OnStoreMarketPurchaseCancelled;
        StoreEvents.OnMarketItemsRefreshFinished = OnStoreMarketItemsRefreshFinished;
        StoreEvents.OnItemPurchased = OnStoreItemPurchased;
        
        // The tab is selected after all sections are filled, so the chosen tab shows current
        // content.
        GetComponent<ShopUI>().OnTabSelected(tabIndex);

        animator.SetTrigger("Trigger_show_shop");
    }

    /// <summary>
    /// Clears the store handlers, so purchase results that arrive after the shop closes are not
    /// processed here. The panel's children are not deactivated, and only the hide animation runs.
    /// </summary>
    public void HideShopMenu()
    {
        StoreEvents.OnUnexpectedStoreError = delegate { } ;
        StoreEvents.OnMarketPurchase = delegate { };
        StoreEvents.OnMarketPurchaseCancelled = delegate { };
        StoreEvents.OnMarketItemsRefreshFinished = delegate { };
        StoreEvents.OnItemPurchased = delegate { };

        HeaderUIManager.instance.RefreshRevive();

        // Refreshes the header revive count, which purchases made in the shop may have changed.
        animator.SetTrigger("Trigger_hide_shop");
    }

    /// <summary>
    /// ballId indexes both inherited id arrays, so the ball item and its fragment always match. A
    /// purchase is refused when the ball is at max level, or when this fragment's daily stock is 0
    /// or below, which includes every fragment not in today's boxes, since a redraw zeroes them
    /// all. Otherwise the purchase is refused when the player cannot afford it. The stock is
    /// decremented only later, in OnStoreItemPurchased.
    /// </summary>
    public void PurchaseFragments(int ballId) {
        string ballItemId = ballItemIds[ballId];   
        string fragmentId = ballFragmentIds[ballId];

        EventLog.Save(EventLog.EventType.ShopBuy, fragmentId.ToString());             

        // check if max lv
        if(isMaxLevelBall(ballItemId)) {
            DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["error_title"]);
            DialogIndicator.instance.SetContent(LocalizationManager.dictionary["error_14"]);
            DialogIndicator.instance.ShowDialog(delegate { }, false);
            return;        
        }

        // The key is composed the same way as in InitFragments and OnStoreItemPurchased:
        // GenUserKey of the prefix, then the fragment id.
        int fragmentsRest = PlayerPrefs.GetInt(GenUserKey(fragmentBoxStockKeyPrefix) + fragmentId);
        if(fragmentsRest <= 0) {
            DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["error_title"]);
            DialogIndicator.instance.SetContent(LocalizationManager.dictionary["error_15"]);
            DialogIndicator.instance.ShowDialog(delegate { }, false);
            return;
        }

        if(StoreInventory.CanAfford (fragmentId)) {
            StoreInventory.BuyItem(fragmentId);
        }
        else {
            DialogIndicator.instance.ShowNoEnoughCoinDialog();
            return;
        }
    }

    /// <summary>
    /// With forceRefresh, draws a new ball for each box and writes the box ids and their starting
    /// stock to PlayerPrefs. Without it, reads the stored ids and stock back. It then renders both
    /// boxes and the refresh row, whose ruby price comes from today's refresh count.
    /// </summary>
    public void InitFragments(bool forceRefresh = false) {        
        tr.Find("ScrollRect/Content/Fragments/Title/Text").GetComponent<Text>().text = LocalizationManager.dictionary["shop_title_fragments"];

        int f1, f2;
        string f1_key, f2_key;
        int f1_stock, f2_stock;
        if(forceRefresh) {
            // Zeroes the stock of every fragment first, so only the two fragments drawn below can
            // be bought until the next redraw.
            ResetFragmentsStockCount();
            // Random.Range with int bounds excludes the upper bound, so every list entry can be
            // chosen. For box 1, {4, 7} yields index 0 or 1, which means ball 4 or ball 7.
            f1 = CoinShop.availableBallIdsInBox1[UnityEngine.Random.Range(0, CoinShop.availableBallIdsInBox1.Length)];
            f2 = CoinShop.availableBallIdsInBox2[UnityEngine.Random.Range(0, CoinShop.availableBallIdsInBox2.Length)];
            f1_key = ballFragmentIds[f1];
            f2_key = ballFragmentIds[f2];
            
            f1_stock = ShopItemAssets.FRAGMENT_BOX_STOCK_NUMS[f1];
            f2_stock = ShopItemAssets.FRAGMENT_BOX_STOCK_NUMS[f2];

            PlayerPrefs.SetInt(GenUserKey(fragmentBoxKeys[0]), f1);
            PlayerPrefs.SetInt(GenUserKey(fragmentBoxKeys[1]), f2);
            PlayerPrefs.SetInt(GenUserKey(fragmentBoxStockKeyPrefix) + f1_key, f1_stock);
            PlayerPrefs.SetInt(GenUserKey(fragmentBoxStockKeyPrefix) + f2_key, f2_stock);        
        }
        else {
            // Missing keys read as 0, so before the first draw both boxes show ball 0 with a stock
            // of 0.
            f1 = PlayerPrefs.GetInt(GenUserKey(fragmentBoxKeys[0]));
            f2 = PlayerPrefs.GetInt(GenUserKey(fragmentBoxKeys[1]));
            f1_key = ballFragmentIds[f1];
            f2_key = ballFragmentIds[f2];
            f1_stock = PlayerPrefs.GetInt(GenUserKey(fragmentBoxStockKeyPrefix) + f1_key);
            f2_stock = PlayerPrefs.GetInt(GenUserKey(fragmentBoxStockKeyPrefix) + f2_key);
        }
        // Persists the forced draw right away. On the read path, the save is harmless.
        PlayerPrefs.Save();  

        
        InitFragmentBox(fragmentBox1Tr, f1, f1_stock);
        InitFragmentBox(fragmentBox2Tr, f2, f2_stock);

        // Uses the same key as RefreshFragments, so the displayed cost matches what the next paid
        // refresh will charge.
        string k = GenUserKey(fragmentBoxStockRefreshCountKey);
        var refreshCount = PlayerPrefs.GetInt(k, 0);
        var rubyCost = Config.Instance.GetCoinShopFragmentRefreshPrice(refreshCount);
        fragmentRefreshTr.FindChild("Button/RubyCost").GetComponent<Text>().text = rubyCost.ToString();
        fragmentRefreshTr.FindChild("Text1").GetComponent<Text>().text = LocalizationManager.dictionary["shop_fragment_time_desc"];
        fragmentRefreshTr.FindChild("Button/Text").GetComponent<Text>().text  = LocalizationManager.dictionary["shop_fragment_refresh_btn"];
        fragmentRefreshTr.FindChild("AdButton/Text").GetComponent<Text>().text  = LocalizationManager.dictionary["shop_fragment_refresh_ad_btn"];
    }

    void InitItemBoxes() {
        tr.Find("ScrollRect/Content/Items/Title/Text").GetComponent<Text>().text = LocalizationManager.dictionary["shop_title_items"];


        // stamina
        itemBox1Tr.Find("Name").GetComponent<Text>().text = LocalizationManager.dictionary["item_stamina_name"];
        itemBox1Tr.Find("Amount").GetComponent<Text>().text = "X" + ShopItemAssets.STAMINA_NUM_STAMINA_PACK_1.ToString();
        // Shows each good's current balance from the store inventory next to its fixed pack size
        // and ruby price.
        int n = StoreInventory.GetItemBalance("good_stamina");
        itemBox1Tr.Find("Desc").GetComponent<Text>().text = LocalizationManager.dictionary["shop_current_has_desc"] + " " + n;
        itemBox1Tr.Find("RubyCost").GetComponent<Text>().text = ShopItemAssets.PRICE_STAMINA_PACK_1.ToString();

        // revive
        itemBox2Tr.Find("Name").GetComponent<Text>().text = LocalizationManager.dictionary["item_revive_name"];
        itemBox2Tr.Find("Amount").GetComponent<Text>().text = "X" + ShopItemAssets.REVIVE_NUM_REVIVE_PACK_1.ToString();
        n = StoreInventory.GetItemBalance("good_revive");
        itemBox2Tr.Find("Desc").GetComponent<Text>().text = LocalizationManager.dictionary["shop_current_has_desc"] + " " + n;
        itemBox2Tr.Find("RubyCost").GetComponent<Text>().text = ShopItemAssets.PRICE_REVIVE_PACK_1.ToString();

        // time revive
        itemBox3Tr.Find("Name").GetComponent<Text>().text = LocalizationManager.dictionary["item_time_name"];
        itemBox3Tr.Find("Amount").GetComponent<Text>().text = "X" + ShopItemAssets.TIME_REVIVE_NUM_REVIVE_PACK_1.ToString();
        n = StoreInventory.GetItemBalance("good_time_revive");
        itemBox3Tr.Find("Desc").GetComponent<Text>().text = LocalizationManager.dictionary["shop_current_has_desc"] + " " + n;
        itemBox3Tr.Find("RubyCost").GetComponent<Text>().text = ShopItemAssets.PRICE_TIME_REVIVE_PACK_1.ToString();

        itemBox1Tr.GetComponent<Button>().interactable = false;
        itemBox2Tr.GetComponent<Button>().interactable = false;
        itemBox3Tr.GetComponent<Button>().interactable = false;
    }

    void InitRubyBoxes() {
        tr.Find("ScrollRect/Content/Rubys/Title/Text").GetComponent<Text>().text = LocalizationManager.dictionary["shop_title_rubys"];

        rubyBox1Tr.Find("Amount").GetComponent<Text>().text =  "X" + ShopItemAssets.RUBY_NUM_RUBY_PACK_1.ToString();
        rubyBox1Tr.Find("Name").GetComponent<Text>().text =  LocalizationManager.dictionary["item_ruby_name_1"];
        // The price text is the currency prefix followed by the pack price.
        rubyBox1Tr.Find("Price").GetComponent<Text>().text =  ShopItemAssets.PRICE_CURRENCY + ShopItemAssets.PRICE_RUBY_PACK_1.ToString();

        rubyBox2Tr.Find("Amount").GetComponent<Text>().text =  "X" + ShopItemAssets.RUBY_NUM_RUBY_PACK_2.ToString();
        rubyBox2Tr.Find("Name").GetComponent<Text>().text =  LocalizationManager.dictionary["item_ruby_name_2"];
        rubyBox2Tr.Find("Price").GetComponent<Text>().text =  ShopItemAssets.PRICE_CURRENCY + ShopItemAssets.PRICE_RUBY_PACK_2.ToString();

        rubyBox3Tr.Find("Amount").GetComponent<Text>().text =  "X" + ShopItemAssets.RUBY_NUM_RUBY_PACK_3.ToString();
        rubyBox3Tr.Find("Name").GetComponent<Text>().text =  LocalizationManager.dictionary["item_ruby_name_3"];
        rubyBox3Tr.Find("Price").GetComponent<Text>().text =  ShopItemAssets.PRICE_CURRENCY + ShopItemAssets.PRICE_RUBY_PACK_3.ToString();

        rubyBox1Tr.GetComponent<Button>().interactable = false;
        rubyBox2Tr.GetComponent<Button>().interactable = false;
        rubyBox3Tr.GetComponent<Button>().interactable = false;                
    }

    /// <summary>
    /// Labels the three coin packs with their fixed amounts and ruby costs from ShopItemAssets.
    /// </summary>
    void InitCoinBoxes() {
        tr.Find("ScrollRect/Content/Coins/Title/Text").GetComponent<Text>().text = LocalizationManager.dictionary["shop_title_coins"];

        coinBox1Tr.Find("Amount").GetComponent<Text>().text =  "X" + ShopItemAssets.COIN_NUM_COIN_PACK_1.ToString();
        coinBox1Tr.Find("Name").GetComponent<Text>().text =  LocalizationManager.dictionary["item_coin_name_1"];
        coinBox1Tr.Find("RubyCost").GetComponent<Text>().text =  ShopItemAssets.PRICE_COIN_PACK_1.ToString();

        coinBox2Tr.Find("Amount").GetComponent<Text>().text =  "X" + ShopItemAssets.COIN_NUM_COIN_PACK_2.ToString();
        coinBox2Tr.Find("Name").GetComponent<Text>().text =  LocalizationManager.dictionary["item_coin_name_2"];
        coinBox2Tr.Find("RubyCost").GetComponent<Text>().text =  ShopItemAssets.PRICE_COIN_PACK_2.ToString();

        coinBox3Tr.Find("Amount").GetComponent<Text>().text =  "X" + ShopItemAssets.COIN_NUM_COIN_PACK_3.ToString();
        coinBox3Tr.Find("Name").GetComponent<Text>().text =  LocalizationManager.dictionary["item_coin_name_3"];
        coinBox3Tr.Find("RubyCost").GetComponent<Text>().text =  ShopItemAssets.PRICE_COIN_PACK_3.ToString();

        coinBox1Tr.GetComponent<Button>().interactable = false;
        coinBox2Tr.GetComponent<Button>().interactable = false;
        coinBox3Tr.GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// Writes 0 for every fragment id under the current user's key. Keys saved under another login
    /// are left alone.
    /// </summary>
    void ResetFragmentsStockCount() {
        foreach(string fragmentId in ballFragmentIds) {
            PlayerPrefs.SetInt(GenUserKey(fragmentBoxStockKeyPrefix) + fragmentId, 0);
        }
    }

    /// <summary>
    /// Renders one fragment box. It shows the fragment's name, sprite, remaining daily stock, the
    /// owned count against the number required, and the coin price for this ball.
    /// </summary>
    void InitFragmentBox(Transform boxTr, int boxBallId, int boxItemRest) {
        string goodId = CoinShop.ballFragmentIds[boxBallId];
        int currentNum = StoreInventory.GetItemBalance(goodId);
        bool hasBall = StoreInventory.GetItemBalance(CoinShop.ballItemIds[boxBallId]) > 0;
        // The second argument is true when the player does not own the ball yet, so the required
        // count can differ between unlocking and upgrading.
        int reqNum = GetRequireFragmentsNum(boxBallId, !hasBall);

        boxTr.FindChild("Name").GetComponent<Text>().text = LocalizationManager.dictionary[goodId];
        boxTr.FindChild("Image").GetComponent<Image>().sprite = LoadManager.LoadFragmentSprite("fragment_" + boxBallId);
        boxTr.FindChild("Amount").GetComponent<Text>().text = boxItemRest.ToString();
        boxTr.FindChild("CurrentAmount").GetComponent<Text>().text = currentNum + "/" + reqNum;
        boxTr.FindChild("CoinCost").GetComponent<Text>().text = ShopItemAssets.FRAGMENT_PRICES[boxBallId].ToString();
        boxTr.FindChild("RestDesc").GetComponent<Text>().text = LocalizationManager.dictionary["shop_fragment_stock_desc"];
        boxTr.FindChild("Desc").GetComponent<Text>().text = LocalizationManager.dictionary["shop_current_has_desc"];

        // Clears earlier listeners first. InitFragments runs on every open and every refresh, and
        // without this one click would start a purchase once per earlier call.
        boxTr.GetComponent<Button>().onClick.RemoveAllListeners();
        boxTr.GetComponent<Button>().onClick.AddListener(() => {
            PurchaseFragments(boxBallId);
        });
    }

    /// <summary>
    /// Runs once a second while the shop is shown. It updates the countdown to local midnight and
    /// switches between the paid and ad refresh buttons depending on whether ads are enabled and
    /// the ad cooldown has passed.
    /// </summary>
    public void UpdateFragmentsRefreshTimer() {
        // Checks only this object's own active flag. DeactivePanel hides the children but leaves
        // this flag set, so the method keeps running while the panel is hidden.
        if(!gameObject.activeSelf) return;

        var n = System.DateTime.Now;
        var nextDate = n.AddDays(1);
        // nextDate.Date is the next midnight. At 23:59:30 this gives 30 seconds, and at 08:00:00
        // it gives 57600.
        var neededSecs = (int)(nextDate.Date - System.DateTime.Now).TotalSeconds;
        // Now is read twice, so the result falls to 0 or below only if midnight passes between the
        // two reads, for example 23:59:59.9 then 00:00:00.2. In that case the boxes are redrawn
        // immediately.
        if(neededSecs <= 0) {
            InitFragments(true);
            neededSecs = 0;
        }

        fragmentRefreshTr.FindChild("Timer").GetComponent<Text>().text = Common.FormatSecToTime(neededSecs);

        // With ads disabled for this placement, only the paid button is shown.
        if(!Config.Instance.IsAdOn("refresh_frag")) {
            fragmentRefreshAdBtn.SetActive(false);
            fragmentRefreshBtn.SetActive(true);
            return;
        }

        // Cooldown check: with the last ad at 1000, an interval of 3600 and a current time of
        // 4000, 600 seconds remain, so the paid button stays up. From time 4600 onward the ad
        // button replaces it.
        var timestamp = Common.GetCurrentTime();
        var lastAdGetTimestamp = Game.instance.playerData.freeFragmentRefreshAdsGotTimestamp;
        var interval = Config.Instance.GetAdIntervalSeconds("refresh_frag");
        var nextAdGetTimestamp = lastAdGetTimestamp + interval;
        var adRestSecs = nextAdGetTimestamp - timestamp;
        if(adRestSecs <= 0) {
            fragmentRefreshAdBtn.SetActive(true);
            fragmentRefreshBtn.SetActive(false);
            adRestSecs = 0;
        }
        else {
            fragmentRefreshAdBtn.SetActive(false);
            fragmentRefreshBtn.SetActive(true);
        }
        fragmentRefreshBtn.GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// Charges the ruby price for today's refresh count, increments the count (raising the next
    /// price), saves and then redraws the boxes. The count returns to 0 on the next day through
    /// CheckDate.
    /// </summary>
    public void RefreshFragments() {
        string k = GenUserKey(fragmentBoxStockRefreshCountKey);
        var refreshCount = PlayerPrefs.GetInt(k, 0);
        // Example: with a count of 0, the price for 0 is charged and the count becomes 1, so the
        // Refresh button then shows the price for 1.
        var rubyCost = Config.Instance.GetCoinShopFragmentRefreshPrice(refreshCount);
        if(Game.instance.getUserRuby() < rubyCost) {
            DialogIndicator.instance.SetDialogTitle(LocalizationManager.dictionary["error_title"]);
            DialogIndicator.instance.SetContent(LocalizationManager.dictionary["error_13"]);
            DialogIndicator.instance.ShowDialog(delegate { }, false);
            return;            
        }
        EventLog.Save(EventLog.EventType.RefreshFragment, EventLog.RefreshFragment.Ruby.ToString());
        refreshCount++;
        PlayerPrefs.SetInt(k, refreshCount);
        // The rubies are taken only after the affordability check above, and the header is
        // refreshed right after so the new balance is shown.
        StoreInventory.TakeItem("currency_ruby", rubyCost);
        PlayerPrefs.Save();
        HeaderUIManager.instance.Refresh();
        InitFragments(true);
    }

    /// <summary>
    /// Assigns the three ad callbacks, replacing any earlier ones, before starting the ad, so the
    /// result of this ad reaches the handlers below.
    /// </summary>
    public void RefreshFragmentsByViewAd() {
        TGSDKHelper.OnADAwardSuccess = OnShowAdFinished;
        TGSDKHelper.OnADAwardFailed = OnShowAdAwardFailed;
        TGSDKHelper.OnShowFailed = OnShowAdFailed;
        TGSDKHelper.ShowAd("8");
    }

    void OnShowAdAwardFailed() {
        DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], LocalizationManager.dictionary["ad_award_failed_error"]);
    }

    void OnShowAdFailed() {
        DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["error_title"], LocalizationManager.dictionary["ad_show_failed_error"]);
    }

    /// <summary>
    /// Runs when the ad reward succeeds. It increments the same refresh count as the paid path, so
    /// a free refresh also raises the next ruby price. It then redraws the boxes.
    /// </summary>
    public void OnShowAdFinished() {
        EventLog.Save(EventLog.EventType.RefreshFragment, EventLog.RefreshFragment.Ad.ToString());
        string k = GenUserKey(fragmentBoxStockRefreshCountKey);
        var refreshCount = PlayerPrefs.GetInt(k, 0);
        refreshCount++;
        PlayerPrefs.SetInt(k, refreshCount);
        InitFragments(true);

        // Starts the cooldown that UpdateFragmentsRefreshTimer measures from this timestamp. It is
        // saved to player data right away.
        Game.instance.playerData.freeFragmentRefreshAdsGotTimestamp = Common.GetCurrentTime();
        Game.instance.saveLocalUserData();
    }

    public void ShowProcessing()
    {
    }

    public void HideProcessing()
    {
    }
}
