/*
 * Extends ScrollRect so that, when a drag ends, the content settles on a whole page instead of
 * stopping freely. Pages are spaced evenly in normalized position. On drag end the release point
 * moves the index at most one page per axis, GetSnapPosition turns the indexes into a target, and
 * Update eases toward it while no drag is active. Setting a page count from code recomputes the
 * spacing. Setting an index from code marks the target for refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollRectSnap : ScrollRect
{
    [SerializeField]
    int horizontalIndex;
    [SerializeField]
    int verticalIndex;
    [SerializeField]
    int horizontalPageCount = 2; public int HorizontalPageCount { get{ return this.horizontalPageCount; } set{ this.horizontalPageCount = value; this.CalculatePagePercent(); } }
    [SerializeField]
    int verticalPageCount = 2; public int VerticalPageCount { get{ return this.verticalPageCount; } set{ this.verticalPageCount = value; this.CalculatePagePercent(); } }
    /// <summary>
    /// To change the page, a release must pass this far beyond a page boundary, measured as a
    /// fraction of one page.
    /// </summary>
    [SerializeField]
    float nextPageRatio = 0.3f; //in percent of page size

    public float smooth = 10.0f;

    public int HorizontalIndex { get{ return this.horizontalIndex; } set{ this.horizontalIndex = value; this.forcePositionUpdate = true; } }
    public int VerticalIndex { get{ return this.verticalIndex; } set{ this.verticalIndex = value; this.forcePositionUpdate = true; } }
    public bool Dragging { get; private set; }
    private Vector2 targetPosition;
    private float hPerPage;
    private float vPerPage;
    private bool forcePositionUpdate;

    protected override void Awake()
    {
        base.Awake();

        this.CalculatePagePercent();
    }

    /// <summary>
    /// Pages sit at 0, 1/(n-1), … 1; with 3 pages the step is 0.5, giving stops at 0, 0.5 and 1.
    /// </summary>
    private void CalculatePagePercent()
    {
        this.hPerPage = 1.0f / (this.horizontalPageCount - 1);
        this.vPerPage = 1.0f / (this.verticalPageCount - 1);
    }

    protected override void Start()
    {
        base.Start();

        this.targetPosition = this.GetSnapPosition();
    }

    void Update()
    {
        // Easing is suppressed during a drag so it does not fight the user; within 0.009 of the
        // target the position jumps there so the lerp ends.
        if (!this.Dragging && this.normalizedPosition != this.targetPosition)
        {
            this.normalizedPosition = Vector2.Lerp(this.normalizedPosition, this.targetPosition, smooth * Time.unscaledDeltaTime);
            if( Vector2.Distance(this.normalizedPosition, this.targetPosition) < 0.009f ){
              this.normalizedPosition = this.targetPosition;
            }
        }

        // This check runs after the easing step, so an index set from code starts moving the
        // content on the following frame.
        if (this.forcePositionUpdate)
        {
            this.forcePositionUpdate = false;
            this.targetPosition = this.GetSnapPosition();
        }
    }


    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);

        this.Dragging = true;
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);

        this.UpdateIndex();
        this.targetPosition = this.GetSnapPosition();
        this.Dragging = false;
    }

    /// <summary>
    /// Example with 3 pages, index 0 and ratio 0.3: releasing at x = 0.2 gives pageFloat 0.4 and
    /// diff 0.4, so the index becomes 1, while at x = 0.1 diff is 0.2 and the index stays. Going
    /// back from index 1, x = 0.3 gives pageFloat 0.6 and diff 0.6 &lt; 0.7, so the index becomes
    /// 0.
    /// </summary>
    private void UpdateIndex()
    {
        int? newIndex = null;
        int? newVerticalIndex = null;

        if (this.horizontal && this.horizontalPageCount > 0)
        {
            float pageFloat = this.normalizedPosition.x / this.hPerPage;
            float flooredFloat = Mathf.FloorToInt(pageFloat);
            float diff = (pageFloat - flooredFloat);

            if (diff > this.nextPageRatio && pageFloat > this.horizontalIndex)
            {
                newIndex = this.horizontalIndex + 1;
            }

            if (diff < (1.0f - this.nextPageRatio) && pageFloat < this.horizontalIndex)
            {
                newIndex = this.horizontalIndex - 1;
            }
            // A null result returns from the whole method, so the vertical axis is evaluated only
            // when the horizontal index changed or horizontal scrolling is off.
            if( newIndex == null ) return;

            newIndex = Mathf.Clamp((int)newIndex, 0, this.horizontalPageCount - 1);
            this.horizontalIndex = (int)newIndex;
        }

        if (this.vertical && this.verticalPageCount > 0)
        {
            float pageFloat = this.normalizedPosition.y / this.vPerPage;
            float flooredFloat = Mathf.FloorToInt(pageFloat);
            float diff = (pageFloat - flooredFloat);

            if (diff > this.nextPageRatio && pageFloat > this.verticalIndex)
            {
                newVerticalIndex = this.verticalIndex + 1;
            }

            if (diff < (1.0f - this.nextPageRatio) && pageFloat < this.verticalIndex)
            {
                newVerticalIndex = this.verticalIndex - 1;
            }
            if( newVerticalIndex == null ) return;

            newVerticalIndex = Mathf.Clamp((int)newVerticalIndex, 0, this.verticalPageCount - 1);
            this.verticalIndex = (int)newVerticalIndex;
        }
    }

    /// <summary>
    /// Axes that don't scroll keep their current position, so snapping leaves them where they are.
    /// </summary>
    private Vector2 GetSnapPosition(){
        return new Vector2
                      (
                        this.horizontal && this.horizontalPageCount > 0 ? this.horizontalIndex * this.hPerPage : this.normalizedPosition.x,
                        this.vertical && this.verticalPageCount > 0 ? this.verticalIndex * this.vPerPage : this.normalizedPosition.y
                      );
    }



}
