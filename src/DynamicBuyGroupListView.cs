/*
 * Shows one group of shop bottles inside a scroller cell, putting one item view per bottle under
 * either the premium root or the regular root. UpdateByData swaps in new group data, picks which
 * root is visible and calls RefreshCellView. RefreshCellView rebuilds the item views and assigns
 * OnDataRefreshed as the data's onRefresh callback, so a later Refresh(bottleType) on that data
 * redraws only the matching item. Clicks on items are forwarded through onBottleClick.
 */
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DynamicBuyGroupListData
{
    public EBottleGroupType bottleGroupType;
    public List<BottleData> BottleDataList { get; set; }
    public Action<EBottleType> onRefresh;

    public void Refresh(EBottleType bottleType)
    {
        // Does nothing when no cell is listening; because views assign onRefresh rather than add
        // to it, only the last cell that showed this data gets the call.
        if (onRefresh != null && onRefresh.GetInvocationList().Length > 0)
        {
            onRefresh(bottleType);
        }
    }
}

public class DynamicBuyGroupListView : EnhancedScrollerCellView
{
    [SerializeField]
    private Transform bottlesRoot;
    [SerializeField]
    private Transform bottlesVipRoot;
    [SerializeField]
    private ShopBottleItemView bottleItemViewPrefab;
    public Action<BottleData> onBottleClick;

    private DynamicBuyGroupListData buyGroupListData;
    private List<ShopBottleItemView> bottleItems = new List<ShopBottleItemView>();

    public DynamicBuyGroupListData BuyGroupListData
    {
        get
        {
            return buyGroupListData;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public virtual void UpdateByData(DynamicBuyGroupListData data)
    {
        // Detaches this cell from the data it showed before, so after the cell is reused for
        // another group, the old group's Refresh no longer reaches it.
        if (bottleItems != null && buyGroupListData != null)
        {
            buyGroupListData.onRefresh = null;
        }
        buyGroupListData = data;
        // Premium groups use the VIP root and every other group type uses the regular root; only
        // one of the two roots is left active.
        if(buyGroupListData.bottleGroupType == EBottleGroupType.Premium)
        {
            bottlesRoot.gameObject.SetActive(false);
            bottlesVipRoot.gameObject.SetActive(true);
        }
        else
        {
            bottlesRoot.gameObject.SetActive(true);
            bottlesVipRoot.gameObject.SetActive(false);
        }

       
        RefreshCellView();
    }


     



    public override void RefreshCellView()
    {
        if (buyGroupListData == null)
        {
            return;
        }

        // Так как данные по крайней мере массив ссылок на одну и ту же сущность нужно реализовать колбек, который в свою очередь
        // инцициализирует обновления
        buyGroupListData.onRefresh = OnDataRefreshed;
        Transform bottleRoot = bottlesRoot;
        if(buyGroupListData.bottleGroupType == EBottleGroupType.Premium)
        {
            bottleRoot = bottlesVipRoot;
        }

        // Old item views are destroyed and the list is cleared before rebuilding, so repeated
        // refreshes do not stack duplicate items.
        foreach (var item in bottleItems)
        {
            Destroy(item.gameObject);
        }

        bottleItems.Clear();

        // BottleDataList must not be null; one item view is created per entry, in list order.
        foreach(var bottleData in buyGroupListData.BottleDataList)
        {
            
            ShopBottleItemView shopBottle = GameObject.Instantiate(bottleItemViewPrefab, bottleRoot, false).GetComponent<ShopBottleItemView>();
            
            shopBottle.transform.SetParent(bottleRoot);
            
            shopBottle.Init(bottleData);
            
            shopBottle.onClick = OnBottleItemClick;

            bottleItems.Add(shopBottle);
        }
    }

    // Так ка не смог дотянуться напрямую до параметров scroller
    private void OnBottleItemClick(BottleData bottleData)
    {
        if (onBottleClick != null)
        {
            onBottleClick(bottleData);
        }
    }

    private void OnDataRefreshed(EBottleType bottleType)
    {
        // Find returns the first view whose bottle type matches, or null, so refreshes for bottle
        // types not in this group are ignored.
        ShopBottleItemView itemView = bottleItems.Find(x => x.BottleData.bottleType == bottleType);

        if (itemView != null)
        {
            itemView.UpdateView(false);
        }
    }


}
