/*
 * Shows the shop as a scrolling list of rows, three ShopData entries per row. The list view is
 * built on the first open from the shop list read at that time, and later opens only refresh the
 * visible rows. Each row is created by OnGetItemByIndex, which hands its slice of entries to a
 * ShopItemGroup.
 */
using GameFramework;
using GameFramework.Event;
using GameFramework.Resource;
using UnityEngine;
using UnityEngine.UI;
using Game.GameFramework.Extensions.UI;
using BralaVik;
using System;
using System.Collections.Generic;
using SuperScrollView;

public class ShopUIForm : UGuiFormLogic
{
    private GameObject[] mFixedShopItemsObject;

    private LoopListView2 mShopListView;
    private List<ShopData> mAllShops;
    private int shopRows;
    private readonly int shopItemGroup = 3;

    protected internal override void OnInit(object userData)
    {
        base.OnInit(userData);
    }

    protected internal override void OnOpen(object userData)
    {
        base.OnOpen(userData);
        if (mShopListView == null)
        {
            mShopListView = GetChildComponent<LoopListView2>("ScrollView");
            mAllShops = BralaVik.Logic.Shop.ShopItems();
            // The row count rounds up: 7 entries give 7 / 3 = 2 with remainder 1, so 3 rows.
            shopRows = mAllShops.Count / shopItemGroup;
            if (mAllShops.Count % shopItemGroup > 0)
            {
                shopRows++;
            }
            mShopListView.InitListView(shopRows, OnGetItemByIndex, null);
        }
        else
        {
            mShopListView.RefreshAllShownItem();
        }

        // Scrolling is enabled only when there are more than two rows.
        mShopListView.ScrollRect.enabled = shopRows > 2;
    }

    LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        if (index < 0)
        {
            return null;
        }
        LoopListViewItem2 item = listView.NewListViewItem("ShopItems");
        ShopItemGroup group = item.GetComponent<ShopItemGroup>();

        List<ShopData> groupItems = new List<ShopData>();
        for (int i = 0; i < shopItemGroup; i++)
        {
            // Row 2 of 7 entries asks for indices 6, 7 and 8. Only 6 exists, so the group gets one
            // entry and hides its other slots.
            int itemIndex = index * shopItemGroup + i;
            if (itemIndex < mAllShops.Count)
            {
                groupItems.Add(mAllShops[itemIndex]);
            }
        }
        group.InitShopping(groupItems);
        return item;
    }

    /// <summary>
    /// Closes the gold bar together with this form.
    /// </summary>
    protected internal override void OnClosePreviewUI(object userData)
    {
        base.OnClosePreviewUI(userData);

        GameUIManager.Instance.CloseResourceBar(UINameConst.GoldResourceBarUI);
        GameUIManager.Instance.CloseUI(this);
    }

    protected internal override void OnClose(object userData)
    {
        base.OnClose(userData);
    }
}
