// The shop's part of scenes 3 and 4: the store's product catalogue (a store setting, read from the
// package data), the IAP shop pages, the fast purchase popup, the purchase message, the piggy bank / special offer /
// first-purchase panel, the battle shop, and the buttons the scene files wire to them.
using System;
using DoozyUI;
using EasyMobile;
using Polyglot;
using SuperScrollView;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using S = UnityConstants.Scenes;

public static partial class Scenes
{
    /// <summary>
    /// Runs for every scene built through With (story, room hub and match-3); the catalogue and
    /// font steps run in all three, while the panel wiring below runs only for scenes 3 and 4.
    /// </summary>
    static partial void ShopPanels(int scene)
    {
        // ShopCatalogue returns at once once any product is listed, so loading a scene again adds
        // no duplicate products.
        ShopCatalogue();
        // The single LanguageFont with eight copies of one material is added only while the list
        // is empty, so later scene loads leave it as it is.
        if (Localization.Instance.languagesFonts.Count == 0)
            Localization.Instance.languagesFonts.Add(new LanguageFont { material = Array.ConvertAll(new int[8], i => Art<Material>("font_material")) });
        if (scene == S.MainMenu)
        {
            // ui is used below without a null check, so the scene's own build step must already
            // have placed a MainMenuUIController in the scene.
            var ui = UnityEngine.Object.FindObjectOfType<MainMenuUIController>();
            // The four prefabs the controller references are filled inside this one MakeAsset
            // call, before the hud and right-panel buttons are wired.
            EngineHost.MakeAsset(() =>
            {
                ShopPages(Get<ShopUI>(ui, "Pref_shopPanel"));
                ShopMessage(Get<MessagePurcharse>(ui, "Pref_messagePurcharseUI"));
                ShopFast(Get<PopupFastPurchase>(ui, "Pref_popupFastPurchaseUI"));
                ShopPiggy(Get<PiggyBankUI>(ui, "Pref_piggyBankUI"));
                return 0;
            });
            Get<Button>(ui.PlayerHudPanel, "shopButton").onClick.AddListener(ui.PlayerHudPanel.ShowShop);
            var right = ui.RightMainUI;
            Get<UIButton>(right, "PiggyBank").OnClick.AddListener(right.PiggyBankOnclick);
            Get<UIButton>(right, "specialOffer").OnClick.AddListener(right.SpecialOfferSpecialOfferOnclick);
            // UiFistTimePurchase is a bare GameObject with no click handler of its own, so a
            // Button is added to it to carry the listener.
            Get<GameObject>(right, "UiFistTimePurchase").AddComponent<Button>().onClick.AddListener(right.FirstTimePurchaseOnclick);
        }
        else if (scene == S.GamePlay && UnityEngine.Object.FindObjectOfType<BattleUIController>() is BattleUIController battle)
        {
            // Each prefab field is set from BattlePrefab, named after the field without "Prefab":
            // "fastPurchasePanelPrefab" gives "fastPurchasePanel".
            foreach (var (field, t) in new[] { ("inGameShopPrefab", typeof(InGameShopUI)), ("messagePurchasePrefab", typeof(MessagePurcharse)), ("fastPurchasePanelPrefab", typeof(PopupFastPurchase)) })
                battle.Set(field, BattlePrefab(battle, field, t, field.Replace("Prefab", "")));
            // This must follow the loop above, because Get reads the prefab fields that loop has
            // just set.
            EngineHost.MakeAsset(() =>
            {
                BattleShop(Get<InGameShopUI>(battle, "inGameShopPrefab"));
                ShopMessage(Get<MessagePurcharse>(battle, "messagePurchasePrefab"));
                ShopFast(Get<PopupFastPurchase>(battle, "fastPurchasePanelPrefab"));
                return 0;
            });
            // The top bar the shop popups redraw (its positions, as scene 3's has them), if the battle scene left them out.
            foreach (var f in new[] { "hidePos", "showPos" })
                if (battle.TopUIPanel != null && !(Get<Array>(battle.TopUIPanel, f)?.Length > 0)) Many(battle.TopUIPanel, f, 5);
            // The match-3 piggy bank panel is renamed only when the battle scene holds one and it
            // has a UIElement.
            if (Get<PiggyBankMatch3Panel>(battle, "piggybankPanel") is PiggyBankMatch3Panel piggy && piggy.UiElement != null)
                ShopNamed(piggy.UiElement, "PiggyBankMatch3");
        }
    }

    /// <summary>The store's products: every package, the piggy bank and the special offers, at their data prices.</summary>
    static void ShopCatalogue()
    {
        var gm = GameManager.Instance;
        // Besides the duplicate guard, the method also returns when scene 1's GameManager or its
        // package data is missing.
        if (InAppPurchasing.Products.Count > 0 || gm == null || gm.IapPackageInfoData == null) return;
        // Prices are formatted with the invariant culture, so a price of 1.99 always becomes
        // "1.99$", never "1,99$".
        foreach (var p in gm.IapPackageInfoData.iapPackageInfos) InAppPurchasing.Products.Add(new IAPProduct(p.packageId, p.Name, FormattableString.Invariant($"{p.Price}$")));
        foreach (var o in gm.SpecialOfferData.specialOffers) InAppPurchasing.Products.Add(new IAPProduct(o.packageId, o.Name, FormattableString.Invariant($"{o.Price}$")));
        InAppPurchasing.Products.Add(new IAPProduct(gm.PiggyBankData.packageId, gm.PiggyBankData.Name, FormattableString.Invariant($"{gm.PiggyBankData.Price}$")));
    }

    static void ShopPages(ShopUI shop)
    {
        ShopNamed(shop.UiElement, "Shop");
        ShopNamed(Get<UIElement>(shop, "packagePanel"), "PackageShop");
        ShopNamed(Get<UIElement>(shop, "resourcePanel"), "ResourceShop");
        // This gives three ShopResourceUI rows; after FillBlanks gives each one its placeholders,
        // the rows' buttons are renamed buyResource0, buyResource1 and buyResource2.
        Many(shop, "shopResources", 3);
        var rows = Get<ShopResourceUI[]>(shop, "shopResources");
        for (int i = 0; i < rows.Length; i++)
        {
            EngineHost.FillBlanks(rows[i].gameObject);
            Get<Button>(rows[i], "buttonsIap").name = "buyResource" + i;
        }
        // This template row is never placed in the scene; it becomes the loop list's item prefab.
        // LoopListViewItem2 is added so the list view can clone it.
        var row = new GameObject("PackageShopItem").AddComponent<ShopItemsUI>();
        row.gameObject.AddComponent<LoopListViewItem2>();
        ShopSlots(row, 3, ("itemSprite", typeof(Image)), ("itemValue", typeof(TextMeshProUGUI)), ("itemObj", typeof(GameObject)));
        EngineHost.FillBlanks(row.gameObject);
        Get<Button>(row, "priceIap").name = "buyPackage";
        // The loop list view makes its package rows from this template row.
        Get<LoopListView2>(shop, "mLoopListView").ItemPrefabDataList.Add(new ItemPrefabConfData { mItemPrefab = row.gameObject });
        ShopButton(shop, "tabPackage", shop.ShowPackage);
        ShopButton(shop, "tabResource", shop.ShowResource);
        // The close button hides the shop's own UIElement through the HideOnClick added to the
        // shop object.
        ShopButton(shop, "shopClose", shop.gameObject.AddComponent<HideOnClick>().Hide);
    }

    // The message, the fast purchase and the piggy/offer panel start their show on their own object: each stays on
    // when hidden, so that it opens again.
    static void ShopMessage(MessagePurcharse msg)
    {
        msg.UiElement.disableWhenHidden = false;
        // Four reward slots, each with its own item object, sprite, infinity icon and value text.
        ShopSlots(msg, 4, ("listItem", typeof(GameObject)), ("imageSprite", typeof(Image)), ("imageInfinityIcon", typeof(Image)), ("textValue", typeof(TextMeshProUGUI)));
        ShopButton(msg, "purchaseOk", msg.MoveItemShop);
    }

    static void ShopFast(PopupFastPurchase fast)
    {
        ShopNamed(fast.UiElement, "PopupFastPurchase");
        fast.UiElement.disableWhenHidden = false;
        ShopButton(fast, "fastPurchaseClose", fast.Close);
    }

    static void ShopPiggy(PiggyBankUI piggy)
    {
        piggy.UiElement.disableWhenHidden = false;
        ShopSlots(piggy, 3, ("backgroundPanel", typeof(GameObject)));
        // Index 0 is the special-offer title and index 1 the first-purchase title.
        piggy.Set("titleSprite", new[] { Art<Sprite>("title_special_offer"), Art<Sprite>("title_first_purchase") });
        // Each list gets its own count of PurcharseItemEvent children, and each child is then
        // given placeholders.
        foreach (var (f, n) in new[] { ("purcharseItems", 4), ("bonusItemsList", 2), ("reviewItemList", 4) })
        {
            Many(piggy, f, n);
            foreach (var item in Get<PurcharseItemEvent[]>(piggy, f)) EngineHost.FillBlanks(item.gameObject);
        }
        Get<Button>(piggy, "buyButton").onClick.AddListener(piggy.OnPurchase);
        // The plain buy button and the buy-and-claim button both call OnPurchase.
        Get<Button>(piggy, "btnBuyandClaim").onClick.AddListener(piggy.OnPurchase);
        // each in the sub-panel it belongs to, which IeShow shows or hides
        foreach (var (f, panel) in new[] { ("btnBuyandClaim", "specialOfferFirsTimePurchasePanel"), ("priceText", "piggyBankPanel"),
                     ("rewardDollar", "piggyBankPanel") })
            Get<Component>(piggy, f).transform.SetParent(Get<UIElement>(piggy, panel).transform, false);
        ShopButton(piggy, "piggyClose", piggy.gameObject.AddComponent<HideOnClick>().Hide);
    }

    static void BattleShop(InGameShopUI shop)
    {
        // Own adds a child of each field's declared type and stores it in that field.
        Own(shop, "shopItemDollar");
        Own(shop, "shopResource");
        Many(shop, "shopItemUiList", 3);
        Many(shop, "reviewItemList", 4);
        // The true flag also reaches inactive children; an object holding several MonoBehaviours
        // goes through FillBlanks once for each of them.
        foreach (var c in shop.GetComponentsInChildren<MonoBehaviour>(true)) EngineHost.FillBlanks(c.gameObject);
        // These names match the ones ShopPages uses, so the battle shop's buttons carry the same
        // names as the hub shop's.
        Get<Button>(Get<ShopResourceUI>(shop, "shopResource"), "buttonsIap").name = "buyResource0";
        Get<Button>(shop, "btnBuyPack2").name = "buyPackage";
        ShopButton(shop, "inGameShopClose", shop.Close);
    }

    // ---- helpers ----

    static void ShopNamed(UIElement e, string name)
    {
        e.elementName = name;
        e.elementCategory = "Match3";
    }

    /// <summary>Array fields of engine types filled with n children each (slot i of every array on one child set).</summary>
    static void ShopSlots(Component owner, int n, params (string field, Type type)[] fields)
    {
        // For n=3 with fields itemSprite and itemValue, six children are made, itemSprite0 to
        // itemSprite2 and itemValue0 to itemValue2, so each field's slots have their own objects.
        foreach (var (field, t) in fields)
        {
            var a = Array.CreateInstance(t, n);
            for (int i = 0; i < n; i++)
            {
                var go = new GameObject(field + i);
                go.transform.SetParent(owner.transform, false);
                // A GameObject is not a component, so for GameObject arrays the child object
                // itself is stored.
                a.SetValue(t == typeof(GameObject) ? go : go.AddComponent(t), i);
            }
            // Set throws MissingFieldException when the owner's type and its base types have no
            // field of that name.
            owner.Set(field, a);
        }
    }

    /// <summary>
    /// A new Button child named after the given name is created every time; no existing button is
    /// reused.
    /// </summary>
    static void ShopButton(Component owner, string name, UnityEngine.Events.UnityAction action) =>
        Add<Button>(name, owner.transform).onClick.AddListener(action);
}

/// <summary>A DoozyUI back button as the scene sets it up: hides the element of its object.</summary>
public class HideOnClick : MonoBehaviour
{
    /// <summary>
    /// The UIElement must be on this same object; if there is none, GetComponent returns null.
    /// </summary>
    public void Hide() => GetComponent<UIElement>().Hide(false);
}
