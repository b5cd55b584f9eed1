/*
 * Lays out the children of this RectTransform on fixed-size slots, spread evenly over the fewest
 * rows that columnCount allows. Rows are placed from the top down. Each row is aligned left,
 * centred or right inside the rect. UpdateUI is called after children are added and can also run
 * in the editor from the context menu.
 */
using UnityEngine;

namespace Jallalio.Home.LoginBonus
{
[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
public class LoginBonusGrid : MonoBehaviour
{
    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
    }

    private RectTransform uiTransform = null;
   public RectTransform UITransform {
        get {
            if( uiTransform == null )
            {
                uiTransform = gameObject.GetComponent<RectTransform>();
            }
            return uiTransform;
        } }


    [SerializeField] [Range( 1, 99 )] int columnCount = 7;
    [SerializeField] Vector2Int cellSize = new Vector2Int( 100, 100 );
    [SerializeField] HorizontalAlignment horizontalAlignment = HorizontalAlignment.Center;

    [ContextMenu("Update")]
    public void UpdateUI()
    {
        var childCount=gameObject.transform.childCount;
        var uis = new RectTransform[ childCount ];
        for( int childIndex = 0; childIndex < childCount; ++childIndex)
        {
            uis[ childIndex ]= gameObject.transform.GetChild( childIndex ).GetComponent<RectTransform>();
        }
        // The row count is rounded up. For example, 10 children with 7 columns give 2 rows. With
        // no children the count is 0 and nothing is placed.
        var rowCount = childCount / columnCount + ( childCount % columnCount > 0 ? 1 : 0 );
        var rowCounts = new int[ rowCount];

        var num = childCount;
        var numRow = rowCount;
        int maxColNum = 0;
        // Children are spread across the rows rather than filling each row in turn. For example, 9
        // children over 2 rows give 9/2=4 and then 5/1=5, so earlier rows get fewer when the split
        // is uneven.
        for (int rowIndex = 0; rowIndex < rowCounts.Length; ++rowIndex)
        {
            var col = num / numRow;
            rowCounts[ rowIndex ] = col;
            maxColNum = Mathf.Max( maxColNum, col );
            --numRow;
            num -= col;
        }

        int numCol = 0;
        // This is the centre of the top row. With 2 rows of height 100 around a centre of 0 it is
        // 50, and each later row moves down by 100.
        float offsetY = UITransform.rect.center.y + cellSize.y * rowCount * 0.5f - cellSize.y * 0.5f;
        numRow =0;
        float offsetX = 0;
        bool isFirstColumn = true;
        for (int childIndex = 0; childIndex < uis.Length; ++childIndex)
        {
            if( isFirstColumn )
            {
                isFirstColumn = false;
                switch( horizontalAlignment )
                {
                    case HorizontalAlignment.Center:
                        offsetX = UITransform.rect.center.x - rowCounts[ numRow ] * cellSize.x * 0.5f + cellSize.x * 0.5f;
                        break;
                    case HorizontalAlignment.Left:
                        offsetX = UITransform.rect.xMin + cellSize.x * 0.5f;
                        break;
                    case HorizontalAlignment.Right:
                        // This reduces to xMax minus the row's width plus half a cell, so the
                        // row's last cell ends at the right edge.
                        offsetX = UITransform.rect.xMax - maxColNum* cellSize.x + cellSize.x * 0.5f + ( maxColNum - rowCounts[ numRow ])* cellSize.x;
                        break;
                }
            }
            uis[ childIndex ].transform.localPosition = new Vector3( offsetX,offsetY, 0 );
            ++numCol;
            if( numCol >=rowCounts[ numRow ])
            {
                numCol = 0;
                ++numRow;
                offsetY -= cellSize.y;
                isFirstColumn = true;
            }
            else
            {
                offsetX += cellSize.x;
            }
        }
    }
}
}
