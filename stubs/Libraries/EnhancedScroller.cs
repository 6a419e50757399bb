// Stand-in for EnhancedScroller (EnhancedUI.EnhancedScroller): a paged list that asks its delegate
// for cells, recycles them, jumps between pages and raises scrollerSnapped when a swipe ends on a
// page. No drawing or scrolling physics: every cell is made on reload, and "the page" is an index.
// Written from the callers in src/ and the library's public docs.
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI
{
    // src/ imports this namespace but uses none of its types; this keeps it in the assembly.
    internal static class NamespaceMarker
    {
    }
}

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public delegate void CellViewSnappedDelegate(EnhancedScroller scroller, int cellIndex, int dataIndex, EnhancedScrollerCellView cellView);

    public class EnhancedScrollerCellView : MonoBehaviour
    {
        public string cellIdentifier;
        public int cellIndex;
        public int dataIndex;

        public virtual void RefreshCellView()
        {
        }
    }

    public class EnhancedScroller : MonoBehaviour
    {
        public enum TweenType
        {
            immediate,
            linear,
            spring,
            easeInQuad,
            easeOutQuad,
            easeInOutQuad,
            easeInSine,
            easeOutSine,
            easeInOutSine
        }

        public CellViewSnappedDelegate scrollerSnapped;

        sealed class Cell
        {
            public EnhancedScrollerCellView prefab;
            public EnhancedScrollerCellView view;
        }

        readonly List<Cell> active = new List<Cell>();
        readonly List<Cell> recycled = new List<Cell>();
        Transform container;
        int numberOfCells;

        IEnhancedScrollerDelegate scrollerDelegate;
        bool reloadNeeded;

        // Setting the delegate reloads the data on the scroller's next update, as the library does.
        public IEnhancedScrollerDelegate Delegate
        {
            get => scrollerDelegate;
            set { scrollerDelegate = value; reloadNeeded = true; }
        }

        void Update()
        {
            if (reloadNeeded)
                ReloadData();
        }

        // The data index of the page now shown.
        public int CurrentDataIndex { get; private set; }

        // Recycles the cells handed out before, then asks the delegate for one cell per data index.
        // Starts again at the first page.
        public void ReloadData()
        {
            reloadNeeded = false;
            foreach (var cell in active)
            {
                if (cell.view == null)
                    continue;
                cell.view.gameObject.SetActive(false);
                recycled.Add(cell);
            }
            active.Clear();
            CurrentDataIndex = 0;
            numberOfCells = 0;
            if (Delegate == null)
                return;

            numberOfCells = Delegate.GetNumberOfCells(this);
            for (int i = 0; i < numberOfCells; i++)
            {
                Delegate.GetCellViewSize(this, i);   // asked as the real one does; there is no layout here
                var view = Delegate.GetCellView(this, i, i);
                if (view == null)
                    continue;
                view.cellIndex = i;
                view.dataIndex = i;
                var cell = active.Find(c => c.view == view);
                if (cell == null)
                    active.Add(new Cell { view = view });
            }
        }

        // A recycled cell made from this prefab, or a new copy of it under "Container"; active.
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            recycled.RemoveAll(c => c.view == null);
            var cell = recycled.Find(c => c.prefab == cellPrefab);
            if (cell != null)
            {
                recycled.Remove(cell);
            }
            else
            {
                cell = new Cell { prefab = cellPrefab, view = Instantiate(cellPrefab, Container, false) };
            }
            active.Add(cell);
            cell.view.gameObject.SetActive(true);
            return cell.view;
        }

        // Moves straight to the page (the tween is not played); no snap event. Out of range is ignored.
        public void JumpToDataIndex(int dataIndex, float scrollerOffset = 0, float cellOffset = 0, bool useSpacing = true,
            TweenType tweenType = TweenType.immediate, float tweenTime = 0f)
        {
            if (dataIndex < 0 || dataIndex >= numberOfCells)
                return;
            CurrentDataIndex = dataIndex;
        }

        // Host side: a player's swipe that ends on this page. It becomes the current page and
        // scrollerSnapped is raised with its cell. Out of range is ignored.
        public void Swipe(int dataIndex)
        {
            if (dataIndex < 0 || dataIndex >= numberOfCells)
                return;
            CurrentDataIndex = dataIndex;
            var cell = active.Find(c => c.view != null && c.view.dataIndex == dataIndex);
            if (cell != null && scrollerSnapped != null)
                scrollerSnapped(this, cell.view.cellIndex, dataIndex, cell.view);
        }

        Transform Container
        {
            get
            {
                if (container == null)
                {
                    var go = new GameObject("Container");
                    container = go.transform;
                    container.SetParent(transform, false);
                }
                return container;
            }
        }
    }
}
