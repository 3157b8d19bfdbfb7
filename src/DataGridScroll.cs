/*
 * Shows a list of items in a Unity ScrollRect as a grid, and only the cells near the viewport hold
 * content. A DataSource gives the item count and fills a cell GameObject for an index.
 * DataGridScroll keeps cells whose rectangles overlap the viewport and moves cells that scroll
 * away into a queue for reuse. SetDataSource must run first: it sizes and aligns the content,
 * binds the visible cells, then starts a coroutine that resets the scroll position and turns on
 * dragging. After that, each scroll event and each Invalidate or Revalidate call goes through
 * Reposition.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using DG.Tweening;

/// <summary>
/// The contract the grid reads from: GetCount gives the number of cells, and SetData writes item i
/// into a pooled cell object that may have shown a different index before.
/// </summary>
public interface DataSource
{
    int GetCount();
    void SetData(int i, GameObject go);
}

/// <summary>
/// The default source, also used when SetDataSource gets null; with a count of 0 Reposition
/// activates no cells.
/// </summary>
public class EmptyDataSource : DataSource
{
    public int GetCount()
    {
        return 0;
    }

    public void SetData(int i, GameObject go)
    {

    }
}

public class EditorDataSource : DataSource
{
    public int GetCount()
    {
        return 1;
    }

    public void SetData(int i, GameObject go)
    {

    }
}

/// <summary>
/// Adapts a List&lt;T&gt; to DataSource and passes the binding to onSetData; if no callback is set,
/// cells are shown but not filled.
/// </summary>
public class ArrayDataSource<T> : DataSource
{
    List<T> data = new List<T>();
    public Action<int, T, GameObject> onSetData;

    public ArrayDataSource()
    {

    }
    public ArrayDataSource(List<T> data)
    {
        this.data = data;
    }

    public int GetCount()
    {
        if (data == null)
            return 0;
        return data.Count;
    }

    public void SetData(int i, GameObject go)
    {
        // A null list or an index past the end gives default(T) instead of throwing, and the
        // callback still runs with that value.
        T data = default(T);
        if (this.data != null && i < this.data.Count)
            data = this.data[i];
        if (onSetData != null)
        {
            onSetData(i, data, go);
        }
    }

    /// <summary>
    /// Swaps the list without telling any grid, so the owner must call Invalidate or Revalidate
    /// afterwards, as UiNaviPanel does.
    /// </summary>
    public void SetData(List<T> data)
    {
        this.data = data;
    }
}

internal static class RectEx
{
    /// <summary>
    /// True when any one of target's four corners lies inside rect, so a cell that only partly
    /// overlaps the viewport counts as inside.
    /// </summary>
    public static bool ContainsRect(this Rect rect, Rect target)
    {
        return
            rect.Contains(new Vector2(target.xMin, target.yMin)) ||
            rect.Contains(new Vector2(target.xMax, target.yMax)) ||
            rect.Contains(new Vector2(target.xMin, target.yMax)) ||
            rect.Contains(new Vector2(target.xMax, target.yMin));
    }
}

public class DataGridScroll : MonoBehaviour
{
    /// <summary>
    /// Vertical scrolls down with `column` cells in each row; Horizontal scrolls sideways with
    /// `column` cells stacked in each column.
    /// </summary>
    public enum Arrangement
    {
        Horizontal, Vertical
    }
    /// <summary>
    /// HorizontalAlign only applies in Vertical arrangement and VerticalAlign only in Horizontal,
    /// each for the axis that doesn't scroll.
    /// </summary>
    public enum HorizontalAlign
    {
        Left, Center, Right
    }
    public enum VerticalAlign
    {
        Top, Center, Bottom
    }

    public Arrangement arrangement;
    public HorizontalAlign horizontalAlign = HorizontalAlign.Center;
    public VerticalAlign verticalAlign = VerticalAlign.Center;
    public Vector2 cellSize = new Vector2(100, 100);
    /// <summary>
    /// The number of cells across the non-scrolling axis; it is a divisor in every layout formula,
    /// so it must be at least 1.
    /// </summary>
    public int column = 3;
    /// <summary>
    /// Awake hides this object, and every new cell is cloned from it.
    /// </summary>
    public RectTransform template;

    private DataSource dataSource = new EmptyDataSource();
    private ScrollRect _scrollRect;
    private bool _scrollable = false;
    /// <summary>
    /// The first read runs Initialize, which sets scrollRectTransform and contentRectTransform, so
    /// those fields are only valid after this property has been read once.
    /// </summary>
    public ScrollRect scrollRect
    {
        get
        {
            if (_scrollRect == null)
            {
                Initialize();
            }
            return _scrollRect;
        }
    }
    /// <summary>
    /// Maps an index to the cell showing it; invisibleCells holds cells that are turned off. Cells
    /// are never destroyed, so every cell created sits in one of the two.
    /// </summary>
    private Dictionary<int, RectTransform> visibleCells = new Dictionary<int, RectTransform>();
    private Queue<RectTransform> invisibleCells = new Queue<RectTransform>();
    private RectTransform scrollRectTransform;
    private RectTransform contentRectTransform;
    private Vector2 visibleRect;
    /// <summary>
    /// How many rows (or columns in Horizontal) fit in the viewport, rounded up; Reposition scans
    /// one more than this.
    /// </summary>
    private int rowCount;

    /// <summary>
    /// Enables dragging only along the arrangement's axis, and false locks both axes.
    /// </summary>
    public bool scrollable
    {
        get
        {
            return _scrollable;
        }
        set
        {
            _scrollable = value;
            if (_scrollable)
            {
                scrollRect.vertical = (this.arrangement == Arrangement.Vertical);
                scrollRect.horizontal = (this.arrangement == Arrangement.Horizontal);
            }
            else
            {
                scrollRect.vertical = false;
                scrollRect.horizontal = false;
            }
        }
    }

    void Awake()
    {
        if (template != null)
            template.gameObject.SetActive(false);
    }

    /// <summary>
    /// Pins the content's anchors and pivot to its top-left, so anchoredPosition is the offset from
    /// the viewport's top-left and cell coordinates run right (+x) and down (-y).
    /// </summary>
    void Initialize()
    {
        _scrollRect = GetComponent<ScrollRect>();
        _scrollRect.onValueChanged.AddListener(OnScroll);
        _scrollRect.vertical = false;
        _scrollRect.horizontal = false;
        scrollRectTransform = GetComponent<RectTransform>();
        contentRectTransform = _scrollRect.content;
        contentRectTransform.anchorMin = Vector2.up;
        contentRectTransform.anchorMax = Vector2.up;
        contentRectTransform.pivot = Vector2.up;
    }

    /// <summary>
    /// The reported value is ignored because Reposition reads the content position itself.
    /// </summary>
    public void OnScroll(Vector2 eventData)
    {
        Reposition();
    }

    public void SetDataSource(DataSource dataSource)
    {
        if (dataSource == null)
            dataSource = new EmptyDataSource();
        // This setter goes through the scrollRect property, which runs Initialize on first use,
        // and the lines below need the fields it sets; it also locks dragging until the coroutine
        // turns it back on.
        scrollable = false;
        this.dataSource = dataSource;

        float x = 0f;
        float y = 0f;
        int count = dataSource.GetCount();
        if (arrangement == Arrangement.Vertical)
        {
            // A 350-high viewport with 100-high cells gives ceil(3.5) = 4 rows.
            rowCount = (int)Math.Ceiling(scrollRectTransform.rect.height / cellSize.y);
            // Height is count/column rows plus one for a partial row: 10 items in 3 columns give 3
            // + 1 = 4 rows, so 400 high.
            contentRectTransform.sizeDelta = new Vector2(column * cellSize.x, (count / column + (count % column <= 0 ? 0 : 1)) * cellSize.y);
            if (this.horizontalAlign == HorizontalAlign.Center)
            {
                // Both anchors sit on one point, so rect.width equals the sizeDelta just set; a
                // 400-wide viewport with 300-wide content gives x = 50, and the result is negative
                // when the content is wider.
                x = (scrollRectTransform.rect.width - contentRectTransform.rect.width) / 2f;
            }
            else if (this.horizontalAlign == HorizontalAlign.Right)
            {
                x = scrollRectTransform.rect.width - contentRectTransform.rect.width;
            }
        }
        else
        {
            rowCount = (int)Math.Ceiling(scrollRectTransform.rect.width / cellSize.x);
            contentRectTransform.sizeDelta = new Vector2((count / column + (count % column <= 0 ? 0 : 1)) * cellSize.x, column * cellSize.y);
            if (this.verticalAlign == VerticalAlign.Center)
            {
                // The value is negated because downward offsets are negative in this top-left
                // layout.
                y = -(scrollRectTransform.rect.height - contentRectTransform.rect.height) / 2f;
            }
            else if (this.verticalAlign == VerticalAlign.Bottom)
            {
                y = -(scrollRectTransform.rect.height - contentRectTransform.rect.height);
            }
        }
        // Only the non-scrolling axis gets an alignment offset, and the scrolling axis starts at
        // 0.
        contentRectTransform.anchoredPosition = new Vector2(x, y);

        // Cells already visible are rebound to the new source.
        Reposition(true);
        // The scroll reset and the return of dragging wait for the coroutine's three end-of-frame
        // waits.
        StartCoroutine(SetScrollPositionLateFrame(Vector2.zero));
    }

    /// <summary>
    /// Recomputes the content size for the current count and keeps rowCount, the alignment offset
    /// and the scroll position as they are.
    /// </summary>
    void Resize()
    {
        int count = dataSource.GetCount();
        if (arrangement == Arrangement.Vertical)
        {
            contentRectTransform.sizeDelta = new Vector2(column * cellSize.x, (count / column + (count % column <= 0 ? 0 : 1)) * cellSize.y);
        }
        else
        {
            contentRectTransform.sizeDelta = new Vector2((count / column + (count % column <= 0 ? 0 : 1)) * cellSize.x, column * cellSize.y);
        }
        Reposition();
    }

    void Reposition(bool revalidate = false)
    {
        Vector2 pos = contentRectTransform.anchoredPosition;
        int start = 0;
        int end = 0;
        if (arrangement == Arrangement.Vertical)
        {
            // Scrolling down makes pos.y positive: with pos.y = 250 and 100-high cells the first
            // row is 2, so start = 2 * column.
            start = (int)(pos.y / cellSize.y) * column;
            // The window covers rowCount + 1 rows so a partly shown row is included, and end is
            // inclusive: start 6, column 3 and rowCount 4 give end 21.
            end = start + column * (rowCount + 1);
        }
        else
        {
            // Scrolling right makes pos.x negative, so it is negated to count columns.
            start = (int)(-pos.x / cellSize.x) * column;
            end = start + column * (rowCount + 1);
        }
        // Every index is visited, so cells that left the window are found and recycled; that
        // includes visible cells past a count that shrank.
        int last = dataSource.GetCount();
        foreach (int key in visibleCells.Keys)
            last = Math.Max(last, key + 1);
        for (int i = 0; i < last; ++i)
        {
            // IsVisible runs only for existing indices inside [start, end], because && stops at
            // the first false test.
            if (i < dataSource.GetCount() && start <= i && end >= i && this.IsVisible(i))
            {
                // 今可視のセル
                RectTransform cell = null;
                if (visibleCells.ContainsKey(i))
                {
                    // すでに可視のセル
                    cell = visibleCells[i];
                    // Without revalidate, a kept cell keeps its old content and position.
                    if (revalidate)
                    {
                        dataSource.SetData(i, cell.gameObject);
                    }
                }
                else
                {
                    // 新しく画面内に入るセル
                    if (invisibleCells.Count > 0)
                    {
                        // A queued cell is reused before a new one is created.
                        cell = invisibleCells.Dequeue();
                    }
                    else
                    {
                        cell = InstantientCell();
                    }
                    visibleCells[i] = cell;
                    cell.localPosition = GetCellPosition(i);
                    cell.gameObject.SetActive(true);
                    dataSource.SetData(i, cell.gameObject);
                }
            }
            else if (visibleCells.ContainsKey(i))
            {
                // 画面外だけど、可視として保管されていたセル
                RectTransform cell = visibleCells[i];
                // The cell is turned off and queued for reuse, so the pool only grows.
                cell.gameObject.SetActive(false);
                visibleCells.Remove(i);
                invisibleCells.Enqueue(cell);
            }
        }
    }

    /// <summary>
    /// Clones the template under the content with top-left anchors and a centred pivot, which
    /// matches GetCellPosition returning cell centres.
    /// </summary>
    RectTransform InstantientCell()
    {
        RectTransform cell = Instantiate<RectTransform>(template);
        cell.anchorMin = Vector2.up;
        cell.anchorMax = Vector2.up;
        cell.pivot = new Vector2(0.5f, 0.5f);
        cell.SetParent(contentRectTransform.transform, false);
        return cell;
    }

    /// <summary>
    /// Builds the viewport as a rectangle in content coordinates. In Vertical with pos.y = 250 and
    /// a 400-high viewport it spans y from -650 to -250, which matches the negative-y cell rects;
    /// the alignment offset on the other axis is dropped. The local scrollRect is a copy of the
    /// viewport Rect and hides the property of the same name.
    /// </summary>
    bool IsVisible(int i)
    {
        Rect cellRect = GetCellRect(i);
        Rect scrollRect = scrollRectTransform.rect;
        Vector2 contentRectPos = contentRectTransform.anchoredPosition;
        if (arrangement == Arrangement.Vertical)
        {
            contentRectPos.x = 0;
            contentRectPos.y = contentRectPos.y * -1f;
            contentRectPos.y -= scrollRect.height;
        }
        else
        {
            contentRectPos.y = -scrollRect.height;
            contentRectPos.x = contentRectPos.x * -1f;
        }
        scrollRect.position = contentRectPos;

        bool onScreen = RectEx.ContainsRect(scrollRect, cellRect);
        return onScreen;
    }

    /// <summary>
    /// Gives the cell centre from the content's top-left: in Vertical with 3 columns and 100x100
    /// cells, index 7 is row 2, column 1, so (150, -250).
    /// </summary>
    Vector2 GetCellPosition(int i)
    {
        Vector2 pos;
        if (arrangement == Arrangement.Vertical)
        {
            pos = new Vector2(i % column * cellSize.x, i / column * -cellSize.y);
        }
        else
        {
            pos = new Vector2(i / column * cellSize.x, i % column * -cellSize.y);
        }
        pos.x += cellSize.x / 2;
        pos.y -= cellSize.y / 2;
        return pos;
    }

    /// <summary>
    /// The corner GetCellPosition uses before centring, with negative height so the rect extends
    /// downward; index 7 above gives position (100, -200) and size (100, -100).
    /// </summary>
    Rect GetCellRect(int i)
    {
        // rectのy値は-する事
        Vector2 pos;
        Vector2 size = cellSize;
        size.y = size.y * -1f;
        if (arrangement == Arrangement.Vertical)
        {
            pos = new Vector2(i % column * cellSize.x, i / column * -cellSize.y);
        }
        else
        {
            pos = new Vector2(i / column * cellSize.x, i % column * -cellSize.y);
        }
        return new Rect(pos, size);
    }

    /// <summary>
    /// Call this after the source's count changes; cells that are already showing keep their
    /// content.
    /// </summary>
    public void Invalidate()
    {
        Resize();
    }

    /// <summary>
    /// Rebinds cells from the window at the current offset, then jumps to the start.
    /// </summary>
    public void Revalidate()
    {
        Reposition(true);
        SetScrollPosition(Vector2.zero);
    }

    /// <summary>
    /// Only the scrolling axis is applied, and the other keeps its alignment offset; values are
    /// content positions, so Vertical uses positive y going down and Horizontal uses negative x
    /// going right.
    /// </summary>
    public void SetScrollPosition(Vector2 position)
    {
        Vector2 pos = contentRectTransform.anchoredPosition;
        if (arrangement == Arrangement.Horizontal)
        {
            pos.x = position.x;
        }
        else if (arrangement == Arrangement.Vertical)
        {
            pos.y = position.y;
        }
        contentRectTransform.anchoredPosition = pos;
    }

    /// <summary>
    /// Clears the ScrollRect's momentum before the jump so leftover inertia doesn't move the
    /// content afterwards, then turns dragging back on.
    /// </summary>
    IEnumerator SetScrollPositionLateFrame(Vector2 position)
    {
        for (int i = 0; i < 3; ++i)
        {
            yield return new WaitForEndOfFrame();
        }
        scrollRect.velocity = Vector2.zero;
        SetScrollPosition(position);
        scrollable = true;
    }
}
