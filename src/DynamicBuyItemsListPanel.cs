using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Paged, snapping list of bottle groups; each cell is one group, and the page dots and title
/// follow the snapped cell.
/// </summary>
public class DynamicBuyItemsListPanel : MonoBehaviour, IEnhancedScrollerDelegate
{
    /// <summary>
    /// Maps a group type to the title bar colours and label; UpdateTitle picks the first entry with
    /// a matching type.
    /// </summary>
    [Serializable]
    private class ScrollTitleData
    {
        public EBottleGroupType bottleGroupType;
        public Color color;
        public Color textColor;
        public string titleStr;
    }
    
    [SerializeField]
    private Image listTitleImage;
    [SerializeField]
    private Text listTitleText;
    
    
    
    [SerializeField]
    protected EnhancedScroller scroller;

    [SerializeField]
    protected DynamicBuyGroupListView itemPrefab;

    [SerializeField]
    private List<Image> scrollPageDots;

    [SerializeField]
    private List<ScrollTitleData> titlesData;


    public Action<BottleData> onBottleClick;
    public Action<EBottleGroupType> onScrolled;
    
    public EBottleGroupType currentBottleGroupType = EBottleGroupType.ForCurrency;
    
    protected List<DynamicBuyGroupListData> curItemsData = new List<DynamicBuyGroupListData>();

    /// <summary>
    /// Every cell is the same width; Awake overwrites this with the prefab's RectTransform width.
    /// </summary>
    private float cellSize = 500;
    
    /// <summary>
    /// Index into curItemsData of the page currently shown; also drives which page dot is opaque.
    /// </summary>
    private int currentCellIndsex = 0;

    private void Awake()
    {
        cellSize = itemPrefab.GetComponent<RectTransform>().rect.width;
    }

    void Start()
    {
        scroller.Delegate = this;
        scroller.scrollerSnapped += ScrollerSnappedDelegate;
        UpdatePageDots();
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Picks a random locked, non-Instagram bottle from the current page only. Returns
    /// BottleDefault when none qualify, which callers treat as "nothing to unlock".
    /// </summary>
    public EBottleType GetRandomBottleForUnlock()
    {
        var bottleData = curItemsData[currentCellIndsex];
        var locked = new List<BottleData>();
        foreach (var data in bottleData.BottleDataList)
        {
            if (!GameData.Instance.IsBottleUnlocked(data.bottleType))
            {
                if(!data.isInstagram)
                    locked.Add(data);
            }
        }

        // With an empty list Random.Range(0, 0) would return 0 and indexing would throw, so bail
        // out first.
        if (locked.Count == 0)
            return EBottleType.BottleDefault;

        var r = UnityEngine.Random.Range(0, locked.Count);
        return locked[r].bottleType;
    }
    
    /// <summary>
    /// True only on a ForCurrency page holding at least one locked, non-Instagram bottle; uses the
    /// same filter as GetRandomBottleForUnlock so the button never offers an empty draw.
    /// </summary>
    public bool CanGetRandomBottleForUnlock()
    {
        var bottleData = curItemsData[currentCellIndsex];
        if (bottleData.bottleGroupType != EBottleGroupType.ForCurrency)
            return false;
        int count = 0;
        foreach (var data in bottleData.BottleDataList)
        {
            if (!GameData.Instance.IsBottleUnlocked(data.bottleType))
            {
                if(!data.isInstagram)
                    count++;
            }
        }
        
        return count > 0;
    }
    
    /// <summary>
    /// Passes the changed bottle type to every group, so a bottle in any page is redrawn, not just
    /// the visible one.
    /// </summary>
    public void UpdateBottle(EBottleType bottleType)
    {
        foreach (var buyGroupListData in curItemsData)
        {
            buyGroupListData.Refresh(bottleType);
        }
        
    }
    
    /// <summary>
    /// Keeps the current group, page index, dots and title in step with the page the scroller
    /// snapped to, then tells listeners.
    /// </summary>
    public void ScrollerSnappedDelegate(EnhancedScroller scroller, int cellIndex, int dataIndex, EnhancedScrollerCellView cellView)
    {
        var cell = cellView as DynamicBuyGroupListView;
        currentBottleGroupType = cell.BuyGroupListData.bottleGroupType;
        // Uses the cell index, not the data index; the two match only while the scroller does not
        // loop.
        currentCellIndsex = cellView.cellIndex;
        UpdatePageDots();
        UpdateTitle(cell.BuyGroupListData.bottleGroupType);
        
        if (onScrolled != null) onScrolled(cell.BuyGroupListData.bottleGroupType);
    }
    
    /// <summary>
    /// Rebuilds the pages: two ForCurrency pages of 9 bottles each, then one ForAds page. The
    /// premium list is not added.
    /// </summary>
    public void UpdateList(List<BottleData> forCurrencyBottleDataList, List<BottleData> forAdsBottleDataList, List<BottleData> premiumBottleDataList)
    {
        curItemsData.Clear();

        DynamicBuyGroupListData buyGroupData = new DynamicBuyGroupListData();
        buyGroupData.bottleGroupType = EBottleGroupType.ForCurrency;
        // GetRange throws unless there are at least 18 ForCurrency bottles; bottles past the 18th
        // are not shown.
        buyGroupData.BottleDataList = forCurrencyBottleDataList.GetRange(0, 9);
        
        curItemsData.Add(buyGroupData);
        
         buyGroupData = new DynamicBuyGroupListData();
         buyGroupData.bottleGroupType = EBottleGroupType.ForCurrency;
         buyGroupData.BottleDataList = forCurrencyBottleDataList.GetRange(9, 9);
         curItemsData.Add(buyGroupData);
         
         buyGroupData = new DynamicBuyGroupListData();
         buyGroupData.bottleGroupType = EBottleGroupType.ForAds;
         buyGroupData.BottleDataList = forAdsBottleDataList;
         curItemsData.Add(buyGroupData);
        
        // Reload before jumping or resetting state so the cells reflect the new data.
        scroller.ReloadData();
        // One-shot flag: cleared and saved before the jump so the last page is forced only
        // once.
        if (GameData.Instance.IsNeedShowShopVip)
        {
            GameData.Instance.IsNeedShowShopVip = false;
            GameData.Instance.Save();
            StartCoroutine("AfterStart");
        }
        else
        {
            // Default path resets to the first page and announces ForCurrency so the shop buttons
            // match.
            currentCellIndsex = 0;
            UpdatePageDots();
            UpdateTitle(EBottleGroupType.ForCurrency);
            currentBottleGroupType = EBottleGroupType.ForCurrency;
            if (onScrolled != null) onScrolled(EBottleGroupType.ForCurrency);
        }
    }

    /// <summary>
    /// Waits two frames so the scroller has laid out its cells before jumping.
    /// </summary>
    private IEnumerator AfterStart()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        // Jumps to the last page built; the premium list is not among the pages.
        int lastIndex = curItemsData.Count - 1;
        scroller.JumpToDataIndex(lastIndex, 0.5f, 0.5f, false, EnhancedScroller.TweenType.easeOutSine, 0.5f);
        currentCellIndsex = lastIndex;
        UpdatePageDots();
        UpdateTitle(curItemsData[lastIndex].bottleGroupType);
        if (onScrolled != null) onScrolled(curItemsData[lastIndex].bottleGroupType);
    }
    
    /// <summary>
    /// Opaque dot for the current page, 35% alpha for the rest; dots beyond the page count stay
    /// dimmed.
    /// </summary>
    private void UpdatePageDots()
    {
        for (int i = 0; i < scrollPageDots.Count; i++)
        {
            var color = scrollPageDots[i].color;
            if (currentCellIndsex == i)
            {
                color.a = 1f;
                scrollPageDots[i].color = color;
            }
            else
            {
                
                color.a = 0.35f;
                scrollPageDots[i].color = color;
            }
        }
    }

    /// <summary>
    /// Colours come from titlesData; only the two known English titles are swapped for Chinese
    /// text, any other keeps the text already shown.
    /// </summary>
    private void UpdateTitle(EBottleGroupType bottleGroupType)
    {
        // Find returns null if no entry matches the type, and the next line would then throw.
        var data = titlesData.Find(x => x.bottleGroupType == bottleGroupType);
        listTitleImage.color = data.color;
        listTitleText.color = data.textColor;
        if (data.titleStr == "UNLOCK FOR GEMS")
        {
            listTitleText.text = "钻石解锁";
        }
           
        if (data.titleStr == "WATCH VIDEOS")
        {
            listTitleText.text = "视频解锁";
        }
            
        Debug.Log("UpdateTitle=文本="+listTitleText.text);
    }

    private void OnBottleClick(BottleData bottleData)
    {
        Debug.Log("[DynamicBuyItemsListPanel::OnBottleClick] " + bottleData.bottleType + " " + bottleData.groupType);
        if (onBottleClick != null) onBottleClick(bottleData);
    }

    #region EnhancedScroller Handlers

    /// <summary>
    /// Gets the cell to be displayed. You can have numerous cell types, allowing variety in your list.
    /// Some examples of this would be headers, footers, and other grouping cells.
    /// </summary>
    /// <param name="scroller">The scroller requesting the cell</param>
    /// <param name="dataIndex">The index of the data that the scroller is requesting</param>
    /// <param name="cellIndex">The index of the list. This will likely be different from the dataIndex if the scroller is looping</param>
    /// <returns>The cell for the scroller to use</returns>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // Cells are recycled by the scroller, so data and click handler are reassigned every time
        // a cell is handed out.
        DynamicBuyGroupListView cellView = scroller.GetCellView(itemPrefab) as DynamicBuyGroupListView;
        cellView.name = "Cell " + dataIndex.ToString();
        cellView.UpdateByData(curItemsData[dataIndex]);
        cellView.onBottleClick = OnBottleClick;
        return cellView;
    }

    /// <summary>
    /// This tells the scroller what the size of a given cell will be. Cells can be any size and do
    /// not need to be uniform. For vertical scrollers the cell size will be the height. For
    /// horizontal scrollers the cell size will be the width.
    /// </summary>
    /// <param name="scroller">The scroller requesting the cell size</param>
    /// <param name="dataIndex">The index of the data that the scroller is requesting</param>
    /// <returns>The size of the cell</returns>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return cellSize;
    }

    /// <summary>
    /// This tells the scroller the number of cells that should have room allocated. This should be the length of your data array.
    /// </summary>
    /// <param name="scroller">The scroller that is requesting the data size</param>
    /// <returns>The number of cells</returns>
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return curItemsData.Count;
    }
    

    #endregion
}
