/*
 * Shows a long IList in a ScrollRect by recycling a fixed grid of item views instead of creating
 * one view per entry. InitializeScrollView sizes the grid from the viewport and spacing settings,
 * adding a spare row or column along each scrolling axis, and gives each cell its first list
 * index. SetScrollItem has to run first, since the query methods read the list and cell grid it
 * sets up: it stores the list and callback, sizes Content, places every cell and fires the
 * callback for each cell in range. After that, OnScroll turns each ScrollRect change into a
 * direction, and cells that leave the viewport jump a full grid span ahead with a new list index,
 * so the callback can refill them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
	/// <summary>
	/// Scroll fetches its ScrollRect from this same GameObject, so the component must be there.
	/// </summary>
	[RequireComponent(typeof(ScrollRect))]
	public class ScrollGrid : MonoBehaviour
	{
		#region Inspector

			#region Padding
			/// <summary>
			/// Padding is added to the content size; only the left and top values also offset cell
			/// positions in GetPosition.
			/// </summary>
			[SerializeField] private float paddingLeft = 0;
			[SerializeField] private float paddingRight = 0;
			[SerializeField] private float paddingBottom = 0;
			[SerializeField] private float paddingTop = 0;

			public float PaddingLeft { get { return paddingLeft; } set { paddingLeft = value; } }
			public float PaddingRight { get { return paddingRight; } set { paddingRight = value; } }
			public float PaddingBottom { get { return paddingBottom; } set { paddingBottom = value; } }
			public float PaddingTop { get { return paddingTop; } set { paddingTop = value; } }
			#endregion

			#region Item Inspector
			/// <summary>
			/// The template cloned into Content for every grid cell; its sizeDelta is the default
			/// cell size.
			/// </summary>
			[SerializeField] private RectTransform itemPrefab;
			/// <summary>
			/// Each axis overrides the prefab size only when it is above zero, so (0, 120) keeps
			/// the prefab width and forces the height to 120.
			/// </summary>
			[SerializeField] private Vector2 itemResize = Vector2.zero;

			public RectTransform ItemPrefab
			{
				get { return itemPrefab; }
				set { itemPrefab = value; }
			}
			public Vector2 ItemResize
			{
				get { return itemResize; }
				set { itemResize = value; }
			}
			#endregion

			#region Direction
			public enum ScrollGridDirection
			{
				Horizontal,
				Vertical
			}

			/// <summary>
			/// Horizontal fills a page of HorizontalItemCount columns row by row and puts the next
			/// page to the right; Vertical fills column by column and puts the next page below.
			/// </summary>
			[SerializeField] private ScrollGridDirection gridDirection;
			public ScrollGridDirection GridDirection
			{
				get { return gridDirection; }
				set { gridDirection = value; }
			}
			#endregion

			#region Const

				#region Space
				public enum ItemSpaceType
				{
					Auto,
					Custom
				}

				[System.Serializable]
				public class ItemSpace
				{
					/// <summary>
					/// Auto spreads the leftover viewport length evenly around ItemCount cells;
					/// Custom uses the fixed Space gap and recomputes ItemCount from the viewport.
					/// </summary>
					[SerializeField] private ItemSpaceType spaceType;

					[SerializeField] private float space;

					/// <summary>
					/// Under Custom this serialized value is overwritten by InitializeScrollView on
					/// every SetScrollItem call.
					/// </summary>
					[SerializeField] private int itemCount = 1;

					public ItemSpaceType SpaceType
					{
						get { return spaceType; }
						set { spaceType = value; }
					}
					public int ItemCount
					{
						get { return itemCount; }
						set { itemCount = value; }
					}
					public float Space
					{
						get { return space; }
						set { space = value; }
					}
				}

				[SerializeField] private ItemSpace horizontalSpace = new ItemSpace();
				public ItemSpace HorizontalSpace { get { return horizontalSpace; } }

				[SerializeField] private ItemSpace verticalSpace = new ItemSpace();
				public ItemSpace VerticalSpace { get { return verticalSpace; } }

				public int HorizontalItemCount { get { return horizontalSpace.ItemCount; } }
				public int VerticalItemCount { get { return verticalSpace.ItemCount; } }
				#endregion
			#endregion

			#region ScrollRect, Viewport, Content
			private ScrollRect _scroll;
			public ScrollRect Scroll
			{
				get
				{
					if(_scroll == null)
					{
						_scroll = gameObject.GetComponent<ScrollRect>();
					}
					return _scroll;
				}
			}

			private RectTransform _uiTransform;
			public RectTransform UITransform
			{
				get
				{
					if (_uiTransform == null)
					{
						_uiTransform = gameObject.GetComponent<RectTransform>();
					}
					return _uiTransform;
				}
			}

			public RectTransform Content
			{
				get { return Scroll.content; }
			}
			#endregion

			#region Ignore
			/// <summary>
			/// When set, IsHorizontal reports false even if the ScrollRect scrolls. That axis then
			/// gets no spare column, no content sizing and no recycling.
			/// </summary>
			[SerializeField] private bool ignoreHorizontalScroll = false;
			
			public bool IgnoreHorizontalScroll
			{
				get { return ignoreHorizontalScroll; }
				set { ignoreHorizontalScroll = value; }
			}

			[SerializeField] private bool ignoreVerticalScroll = false;

			public bool IgnoreVerticalScroll
			{
				get { return ignoreVerticalScroll; }
				set { ignoreVerticalScroll = value; }
			}

			/// <summary>
			/// A lower bound on the content length before padding is added, applied even on an axis
			/// that does not scroll.
			/// </summary>
			[SerializeField] private Vector2 minContantSize = Vector2.zero;

			public Vector2 MinContantSize
			{
				get { return minContantSize; }
				set { minContantSize = value; }
			}

			public bool IsHorizontal
			{
				get
				{
					if (ignoreHorizontalScroll)
						return false;
					return Scroll.horizontal;
				}
			}
			public bool IsVertival
			{
				get
				{
					if (ignoreVerticalScroll)
						return false;
					return Scroll.vertical;
				}
			}
			#endregion

		#endregion

		#region Variable

		/// <summary>
		/// Live cell counts per axis: the per-page count plus one spare line on a scrolling axis,
		/// so a partly scrolled row or column still has a view to show.
		/// </summary>
		private Vector2Int runtimeItemCount = Vector2Int.zero;
		/// <summary>
		/// The gap used between cells and before the first cell, never negative.
		/// </summary>
		private Vector2 runtimeItemSpace = Vector2.zero;

		/// <summary>
		/// Truncated to whole pixels, so content sizing compares against an integer viewport size.
		/// </summary>
		public int ScrollRectWidth { get { return (int)Viewport.rect.width; } }
		public int ScrollRectHeight { get { return (int)Viewport.rect.height; } }

		public RectTransform Viewport { get { return Scroll.viewport; } }

		private Vector2 ItemSize
		{
			get
			{
				Vector2 v = itemPrefab.sizeDelta;
				if(ItemResize.x > 0f)
				{
					v.x = ItemResize.x;
				}
				if (ItemResize.y > 0f)
				{
					v.y = ItemResize.y;
				}
				return v;
			}
		}

		#region View Item
		/// <summary>
		/// One live cell: the view it owns and the list entry it currently shows, which changes as
		/// the cell is recycled.
		/// </summary>
		private class ViewInfo
		{
			public int listIndex;
			public RectTransform uiTransform;
		}

		/*콘텐츠에 실제 생성되는 아이템 정보*/
		private ViewInfo[,] listViewInfo;

		/*아래 메소드들에서 인덱스를 체크하는 이유는 아이템을 새로 생성하지 않고 재활용하기 때문입니다.*/
		private int GetFirstViewListIndex(int x, int y)
		{
			// Maps a grid cell to its starting list index. Because the grid is at most one line
			// longer than a page, px is only nonzero for the spare line. Example with 3 columns
			// and 2 rows in Horizontal direction: cell (3, 1) gives px = 1 and 1*3 + 6 = 9, the
			// second row of page two.
			int page1ViewCount = horizontalSpace.ItemCount * verticalSpace.ItemCount;
			switch (GridDirection)
			{
				case ScrollGridDirection.Horizontal:
					int px = x / horizontalSpace.ItemCount;
					return y * horizontalSpace.ItemCount + (px > 0 ? px * page1ViewCount : x);
				case ScrollGridDirection.Vertical:
					int py = y / verticalSpace.ItemCount;
					return x * verticalSpace.ItemCount + (py > 0 ? py * page1ViewCount : y);
			}
			return -1;
		}

		/// <summary>
		/// The index step for a cell that wraps from the left edge to the right,
		/// HorizontalItemCount+1 columns on. With 3x2 pages, index 0 gains 7 to reach 7 at column
		/// 4. Index 2, the last column of its page, gains 12 - 2 = 10 to reach 12 at column 6,
		/// because that jump crosses a page boundary.
		/// </summary>
		private int GetRightMoveIndex(int currentIndex)
		{
			switch (GridDirection)
			{
				case ScrollGridDirection.Horizontal:
					if(currentIndex % horizontalSpace.ItemCount == horizontalSpace.ItemCount - 1)
					{
						return (horizontalSpace.ItemCount * verticalSpace.ItemCount * 2) - (horizontalSpace.ItemCount - 1);
					}
					return (horizontalSpace.ItemCount * verticalSpace.ItemCount) + 1;

				case ScrollGridDirection.Vertical:
					return (horizontalSpace.ItemCount * verticalSpace.ItemCount) + verticalSpace.ItemCount;
			}
			return 0;
		}
		/// <summary>
		/// Mirrors GetRightMoveIndex for a cell wrapping from right to left. With 3x2 pages, index
		/// 13 drops 7 to 6 at column 3, and index 12, the first column of its page, drops 10 to 2.
		/// </summary>
		private int GetLeftMoveIndex(int currentIndex)
		{
			switch (GridDirection)
			{
				case ScrollGridDirection.Horizontal:
					if (currentIndex % horizontalSpace.ItemCount == 0)
					{
						return (horizontalSpace.ItemCount * verticalSpace.ItemCount * 2) - (horizontalSpace.ItemCount - 1);
					}
					return (horizontalSpace.ItemCount * verticalSpace.ItemCount) + 1;

				case ScrollGridDirection.Vertical:
					return (horizontalSpace.ItemCount * verticalSpace.ItemCount) + verticalSpace.ItemCount;
			}
			return 0;
		}
		/// <summary>
		/// The index step for a cell wrapping from the bottom edge to the top. In Vertical
		/// direction with 2 columns and 3 rows, index 7 at row 4 drops 7 to 0 at row 0. Index 12,
		/// the first row of its page, drops 10 to 2.
		/// </summary>
		private int GetTopMoveIndex(int currentIndex)
		{
			switch (GridDirection)
			{
				case ScrollGridDirection.Horizontal:
					return runtimeItemCount.x * runtimeItemCount.y;
				case ScrollGridDirection.Vertical:
					if (currentIndex % verticalSpace.ItemCount == 0)
					{
						return  (horizontalSpace.ItemCount * verticalSpace.ItemCount * 2) - (verticalSpace.ItemCount - 1);
					}
					return horizontalSpace.ItemCount * verticalSpace.ItemCount + 1;
			}
			return 0;
		}
		/// <summary>
		/// Mirror of GetTopMoveIndex for a cell wrapping from the top edge to the bottom.
		/// </summary>
		private int GetBottomMoveIndex(int currentIndex)
		{
			switch (GridDirection)
			{
				case ScrollGridDirection.Horizontal:
					return runtimeItemCount.x * runtimeItemCount.y;
				case ScrollGridDirection.Vertical:
					if (currentIndex % verticalSpace.ItemCount == verticalSpace.ItemCount - 1)
					{
						return (horizontalSpace.ItemCount * verticalSpace.ItemCount * 2) - (verticalSpace.ItemCount - 1);
					}
					return horizontalSpace.ItemCount * verticalSpace.ItemCount + 1;
			}
			return 0;
		}
		#endregion

		#region Content Registed Item
		public int PageViewItemCount { get { return horizontalSpace.ItemCount * verticalSpace.ItemCount; } }
		/// <summary>
		/// Rounds up, so 8 entries in 6-cell pages give (7 / 6) + 1 = 2 pages.
		/// </summary>
		public int PageCount { get { return (listItem.Count - 1) / PageViewItemCount + 1; } }

		public IList ItemList { get { return listItem; }}

		/// <summary>
		/// Held by reference; the scroll callbacks read entries from it by index each time a cell
		/// is refilled.
		/// </summary>
		private IList listItem;

		/*현재 추가되어있는 아이템의 가로 개수*/
		private int GetHorizontalItemLineCount()
		{
			if (listItem.Count <= 0) { return 0; }

			switch (GridDirection)
			{
				case ScrollGridDirection.Horizontal:
					// Counts occupied columns across pages. With 3x2 pages: 8 entries leave 2 on
					// the last page, so 3 + 2 = 5 columns. 10 entries leave 4, which fill a full
					// row, so 6 columns. 12 entries leave 0, which is raised to a full 3 columns.
					int addedInLastPageCount = 0;
					if(listItem.Count % PageViewItemCount >= horizontalSpace.ItemCount)
					{
						addedInLastPageCount = horizontalSpace.ItemCount;
					}
					else
					{
						addedInLastPageCount = listItem.Count % horizontalSpace.ItemCount;
					}
					if (addedInLastPageCount == 0)
					{
						addedInLastPageCount = horizontalSpace.ItemCount;
					}
					return (PageCount - 1) * horizontalSpace.ItemCount + addedInLastPageCount;
				case ScrollGridDirection.Vertical:
					return ((listItem.Count - 1) / verticalSpace.ItemCount) + 1;
			}
			return 0;
		}

		/*현재 추가되어있는 아이템의 세로 개수*/
		private int GetVerticalItemLineCount()
		{
			if (listItem.Count <= 0) { return 0; }

			switch (GridDirection)
			{
				case ScrollGridDirection.Horizontal:
					return ((listItem.Count - 1) / horizontalSpace.ItemCount) + 1;
				case ScrollGridDirection.Vertical:
					int addedInLastPageCount = 0;
					if (listItem.Count % PageViewItemCount >= verticalSpace.ItemCount)
					{
						addedInLastPageCount = verticalSpace.ItemCount;
					}
					else
					{
						addedInLastPageCount = listItem.Count % verticalSpace.ItemCount;
					}
					if (addedInLastPageCount == 0)
					{
						addedInLastPageCount = verticalSpace.ItemCount;
					}
					return (PageCount - 1) * verticalSpace.ItemCount + addedInLastPageCount;
			}
			return 0;
		}
		#endregion
		
		#endregion


		#region Scroll Moving
		public Vector2 ToNormalize(Vector2 v)
		{
			// Turns a pixel offset into ScrollRect normalized units by dividing by the scrollable
			// range. With content 800 and viewport 500, 150 px becomes 0.5. An axis with no range
			// yields 0.
			Vector2 contentMinusViewport = (Content.rect.size - Viewport.rect.size);

			return new Vector2((contentMinusViewport.x != 0) ? v.x / contentMinusViewport.x : 0,
							   (contentMinusViewport.y != 0) ? v.y / contentMinusViewport.y : 0);
		}

		/// <summary>
		/// Clamps the step so normalizedPosition stays within 0..1 on each axis; a step past either
		/// end is cut to just reach that end.
		/// </summary>
		public void MoveScroll(Vector3 moveValue)
		{
			Vector2 nom = ToNormalize(moveValue);

			float touchNormalizationX = Scroll.normalizedPosition.x + nom.x;
			if (touchNormalizationX < 0)
			{
				nom.x = -Scroll.normalizedPosition.x;
			}
			else if (touchNormalizationX > 1)
			{
				nom.x = 1 - Scroll.normalizedPosition.x;
			}

			float touchNormalizationY = Scroll.normalizedPosition.y + nom.y;
			if (touchNormalizationY < 0)
			{
				nom.y = -Scroll.normalizedPosition.y;
			}
			else if (touchNormalizationY > 1)
			{
				nom.y = 1 - Scroll.normalizedPosition.y;
			}

			Scroll.normalizedPosition += nom;
		}


		public enum ScrollMoveValueType
		{
			Item
		}
		/// <summary>
		/// Item moves by whole cell pitches: with a 100 px cell and 50 px gap, value 2 is 300 px on
		/// each axis that scrolls.
		/// </summary>
		public void MoveScroll(ScrollMoveValueType type, float value)
		{
			float size = 0f;
			float sizeX = 0f;
			switch (type)
			{
				case ScrollMoveValueType.Item:
					size = (runtimeItemSpace.y + ItemSize.y) * value;
					sizeX = (runtimeItemSpace.x + ItemSize.x) * value;
					break;
			}
			Vector3 moveV = Vector3.zero;

			if (IsVertival)
				moveV.y = size;
			if (IsHorizontal)
				moveV.x = sizeX;

			MoveScroll(moveV);
		}
		#endregion

		/// <summary>
		/// A snapshot handed to callers and the change callback; UITransform is null when the entry
		/// has no live cell.
		/// </summary>
		public class ItemInfo
		{
			private int listIndex;
			private RectTransform uiTransform;
			private object itemData;

			public ItemInfo(int listIndex, RectTransform uiTransform, object itemData)
			{
				this.listIndex = listIndex;
				this.uiTransform = uiTransform;
				this.itemData = itemData;
			}

			public int ListIndex { get { return listIndex; } }
			public RectTransform UITransform { get { return uiTransform; } }
			public object ItemData { get { return itemData; } }
		}

		/// <summary>
		/// Walks the live cells only. Data is null for a cell whose index is past the end of the
		/// list, which can happen when includeInactive is true.
		/// </summary>
		public List<ItemInfo> GetViewItemList(bool includeInactive = false)
		{
			List<ItemInfo> items = new List<ItemInfo>();
			for (int x = 0; x < runtimeItemCount.x; x++)
			{
				for (int y = 0; y < runtimeItemCount.y; y++)
				{
					ViewInfo v = listViewInfo[y, x];
					if (!includeInactive && v.uiTransform.gameObject.activeInHierarchy == false)
					{
						continue;
					}
					object itemData = null;
					if(v.listIndex < listItem.Count)
					{
						itemData = listItem[v.listIndex];
					}
					items.Add(new ItemInfo(v.listIndex, v.uiTransform, itemData));
				}
			}
			return items;
		}

		/// <summary>
		/// The object == comparison is reference equality, so a boxed value type never matches; the
		/// first matching entry wins.
		/// </summary>
		public ItemInfo GetItem(object target)
		{
			for(int i = 0; i < listItem.Count; i++)
			{
				if(listItem[i] == target)
					return GetItem(i);
			}
			return null;
		}

		/// <summary>
		/// If no live cell shows the index, the result still carries the data but has a null
		/// transform.
		/// </summary>
		public ItemInfo GetItem(int listIndex)
		{
			for (int x = 0; x < runtimeItemCount.x; x++)
			{
				for (int y = 0; y < runtimeItemCount.y; y++)
				{
					if(listViewInfo[y, x].listIndex == listIndex)
					{
						var ritem = listViewInfo[y, x].uiTransform;
						return new ItemInfo(listIndex, ritem, listItem[listIndex]);
					}
				}
			}
			return new ItemInfo(listIndex, null, listItem[listIndex]);
		}

		public Vector2 GetWorldPosition(int index)
		{
			var cell = GetCell(index);

			return GetWorldPosition(cell.x, cell.y);
		}

		/// <summary>
		/// Splits a list index into page and in-page offset only when the grid scrolls along its
		/// paging direction; otherwise the index is laid out linearly. With 3x2 horizontal pages,
		/// index 7 is page 1, offset 1, so cell (4, 0).
		/// </summary>
		private Vector2Int GetCell(int index)
		{
			bool paged = GridDirection == ScrollGridDirection.Vertical ? IsVertival : IsHorizontal;
			int page = paged ? index / PageViewItemCount : 0;
			int r = paged ? index % PageViewItemCount : index;
			int x, y;
			if (GridDirection == ScrollGridDirection.Vertical)
			{
				x = r / verticalSpace.ItemCount;
				y = page * verticalSpace.ItemCount + r % verticalSpace.ItemCount;
			}
			else
			{
				x = page * horizontalSpace.ItemCount + r % horizontalSpace.ItemCount;
				y = r / horizontalSpace.ItemCount;
			}
			return new Vector2Int(x, y);
		}

		/// <summary>
		/// Scales the local offset by the viewport's world scale and adds the content's world
		/// position.
		/// </summary>
		public Vector2 GetWorldPosition(int x, int y)
		{
			Vector2 result = GetPosition(x, y);
			result.x *= Viewport.transform.lossyScale.x;
			result.y *= Viewport.transform.lossyScale.y;
			return result + (Vector2)Scroll.content.position;
		}

		public Vector2 GetPosition(int index)
		{
			var cell = GetCell(index);
			return GetPosition(cell.x, cell.y);
		}

		public Vector2 GetPosition(int x, int y)
		{
			// The cell centre, measured right and downward from the top-left corner. With a 50 px
			// gap and 100 px cell, column 2 gives 50 + 2*150 + 50 = 400.
			Vector2 contentPosititon = new Vector2(runtimeItemSpace.x + (x * (ItemSize.x + runtimeItemSpace.x)) + ItemSize.x * 0.5f,
												  -(runtimeItemSpace.y + y * (ItemSize.y + runtimeItemSpace.y)) - ItemSize.y * 0.5f);

			Vector2 basePosition = new Vector2(Viewport.rect.xMin + PaddingLeft, Scroll.viewport.rect.yMax - PaddingTop);
			return basePosition + contentPosititon;
		}

		public delegate void ScrollViewItemChangeHandler(ItemInfo itemInfo);
		/// <summary>
		/// Invoked every time a live cell becomes visible with a list entry, including on each
		/// recycle.
		/// </summary>
		private ScrollViewItemChangeHandler onScrollViewItemChanged;

		public void SetScrollItem(IList itemList, ScrollViewItemChangeHandler onScrollViewItemChanged)
		{
			// Rebuilds the grid first, since cell counts and spacing depend on the current
			// viewport and settings.
			InitializeScrollView();

			this.onScrollViewItemChanged = onScrollViewItemChanged;
			this.listItem = itemList;
			// A null list hides every cell and collapses the content.
			if (listItem == null)
			{
				foreach (ViewInfo v in listViewInfo)
				{
					v.uiTransform.gameObject.SetActive(false);
				}

				Content.sizeDelta = Vector2.zero;
				return;
			}

			int horizontalItemLineCount = GetHorizontalItemLineCount();
			int verticalItemLineCount = GetVerticalItemLineCount();

			// Along a scrolling axis, the length is one leading gap plus one pitch per line: 5
			// columns of 100 px with 50 px gaps give 50 + 5*150 = 800. A fixed axis keeps its
			// current size.
			float contentWidth = Mathf.Max(minContantSize.x, IsHorizontal ? runtimeItemSpace.x +  horizontalItemLineCount * (ItemSize.x + runtimeItemSpace.x) : Content.sizeDelta.x);
			float contentHeight = Mathf.Max(minContantSize.y, IsVertival? runtimeItemSpace.y + verticalItemLineCount * (ItemSize.y + runtimeItemSpace.y) : Content.sizeDelta.y);

			Content.sizeDelta = new Vector2(Mathf.Max(ScrollRectWidth, contentWidth + PaddingLeft + PaddingRight),
											Mathf.Max(ScrollRectHeight, contentHeight + PaddingBottom + PaddingTop));

			// Pins Content to the top-left corner so GetPosition offsets and the recycle checks
			// share one origin.
			Content.anchorMax = new Vector2(0, 1);
			Content.anchorMin = new Vector2(0, 1);
			Content.pivot = new Vector2(0, 1);
			Content.localPosition = Vector3.zero;

			// Resets the scroll baseline so the next OnScroll delta measures from this layout, not
			// from the old list.
			checkedScrollPos = Scroll.normalizedPosition;

			for (int x = 0; x < runtimeItemCount.x; x++)
			{
				for (int y = 0; y < runtimeItemCount.y; y++)
				{
					RectTransform ritem = listViewInfo[y, x].uiTransform;
					ritem.localPosition = GetPosition(x, y);
				}
			}

			// Runs after all cells are placed, so the callback sees final positions; out-of-range
			// cells are hidden here.
			for (int x = 0; x < runtimeItemCount.x; x++)
			{
				for (int y = 0; y < runtimeItemCount.y; y++)
				{
					ScrollViewItemChanged(x, y);
				}
			}

			// A zero delta fails the x < 0 test, so only the branch that pulls cells off the right
			// edge back to lower indexes runs.
			CheckItemPositionHorizontal(Vector2.zero);
		}

		public T[] GetItemTransforms<T>()
		{
			int i = 0;
			// Fills the array in the 2D array's storage order, row by row; an entry is null where
			// a cell lacks a T component.
			T[] results = new T[listViewInfo.GetLength(0) * listViewInfo.GetLength(1)];
			foreach (ViewInfo v in listViewInfo)
			{
				results[i++] = v.uiTransform.GetComponent<T>();
			}
			return results;
		}

		public RectTransform[] GetItemTransforms()
		{
			return GetItemTransforms<RectTransform>();
		}

		/// <summary>
		/// Searches hidden cells too, returning the first cell holding the index.
		/// </summary>
		public RectTransform GetItemTransform(int index)
		{
			foreach (ViewInfo v in listViewInfo)
			{
				if(v.listIndex == index)
				{
					return v.uiTransform;
				}
			}

			return null;
		}

		private void InitializeScrollView()
		{
			runtimeItemCount = Vector2Int.zero;
			runtimeItemSpace = Vector2.zero;

			// Example for a 500 px viewport with 100 px cells: Auto with 3 items gives (500 - 300)
			// / 4 = 50 px gaps. Custom with a 20 px gap gives (int)(500 / 120) + 1 = 5 items and
			// always 6 live columns.
			switch (horizontalSpace.SpaceType)
			{
				case ItemSpaceType.Auto:
					runtimeItemCount.x = horizontalSpace.ItemCount + (IsHorizontal ? 1 : 0);
					runtimeItemSpace.x = (ScrollRectWidth - horizontalSpace.ItemCount * ItemSize.x) / (horizontalSpace.ItemCount + 1);
					break;
				case ItemSpaceType.Custom:
					horizontalSpace.ItemCount = (int)(ScrollRectWidth / (ItemSize.x + horizontalSpace.Space)) + 1;
					runtimeItemCount.x = horizontalSpace.ItemCount + 1;
					runtimeItemSpace.x = horizontalSpace.Space;
					break;
			}

			runtimeItemSpace.x = Mathf.Max(0f, runtimeItemSpace.x);

			switch (verticalSpace.SpaceType)
			{
				case ItemSpaceType.Auto:
					runtimeItemCount.y = verticalSpace.ItemCount + (IsVertival ? 1 : 0);
					runtimeItemSpace.y = (ScrollRectHeight - verticalSpace.ItemCount * ItemSize.y) / (verticalSpace.ItemCount + 1);
					break;
				case ItemSpaceType.Custom:
					verticalSpace.ItemCount = (int)(ScrollRectHeight / (ItemSize.y + verticalSpace.Space)) + 1;
					runtimeItemCount.y = verticalSpace.ItemCount + 1;
					runtimeItemSpace.y = verticalSpace.Space;
					break;
			}

			runtimeItemSpace.y = Mathf.Max(0f, runtimeItemSpace.y);

			// A grid whose shape no longer matches is destroyed with its views and rebuilt; a
			// matching grid is reused as is.
			if (listViewInfo != null)
			{
				if (runtimeItemCount.x != listViewInfo.GetLength(1) || runtimeItemCount.y != listViewInfo.GetLength(0))
				{
					foreach (ViewInfo v in listViewInfo)
					{
						Destroy(v.uiTransform.gameObject);
					}
					listViewInfo = null;
				}
			}

			if (listViewInfo == null)
			{
				listViewInfo = new ViewInfo[runtimeItemCount.y, runtimeItemCount.x];
			}

			//Init Transforms
			this.Content.transform.position = Scroll.viewport.position;
			for (int x = 0; x < runtimeItemCount.x; x++)
			{
				for (int y = 0; y < runtimeItemCount.y; y++)
				{
					// New clones start inactive; ScrollViewItemChanged activates those that have
					// data.
					if (listViewInfo[y,x] == null)
					{
						RectTransform item = Instantiate(itemPrefab, Content);
						item.sizeDelta = ItemSize;
						item.gameObject.SetActive(false);
						item.name = "Item_" + x + "_" + y;

						ViewInfo info = new ViewInfo();
						info.uiTransform = item;

						listViewInfo[y, x] = info;
					}

					// Every cell, new or reused, is reset to its starting index.
					listViewInfo[y, x].listIndex = GetFirstViewListIndex(x, y);
				}
			}
		}

		/// <summary>
		/// Cells outside 0..Count-1 are hidden and skip the callback.
		/// </summary>
		private void ScrollViewItemChanged(int x, int y)
		{
			ViewInfo info = listViewInfo[y, x];
			int addedListIndex = info.listIndex;
			RectTransform addedTransform = info.uiTransform;

			if (addedListIndex < 0 || addedListIndex >= listItem.Count)
			{
				addedTransform.gameObject.SetActive(false);
				return;
			}

			addedTransform.gameObject.SetActive(true);

			if (onScrollViewItemChanged == null)
				return;

			object item = listItem[addedListIndex];

			ItemInfo itemInfo = new ItemInfo(addedListIndex, addedTransform, item);
			onScrollViewItemChanged(itemInfo);
		}

		/*수평 이동*/
		private void CheckItemPositionHorizontal(Vector2 movedValue)
		{
			if (listItem == null)
				return;

			float viewMin = Viewport.rect.xMin;
			float viewMax = Viewport.rect.xMax;

			// One wrap moves a cell past every live column, HorizontalItemCount+1 pitches, keeping
			// the column order unbroken.
			Vector3 moveV = new Vector3((ItemSize.x + runtimeItemSpace.x) * (this.horizontalSpace.ItemCount + 1), 0, 0);

			for (int x = 0; x < runtimeItemCount.x; x++)
			{
				for (int y = 0; y < runtimeItemCount.y; y++)
				{
					ViewInfo info = listViewInfo[y, x];
					RectTransform item = info.uiTransform;

					// A negative delta means content moved left, so cells that left the viewport's
					// left side wrap to the right and advance their index.
					if (movedValue.x < 0)
					{
						bool chagned = false;
						// Loops because one fast scroll can carry a cell past several spans. A
						// wrap stops when the next index would fall outside the list.
						while (true)
						{
							bool chk = false;
							// The cell's right edge in viewport space, adding the content offset
							// to the cell's local position.
							float diff = item.localPosition.x + item.rect.xMax + Content.transform.localPosition.x;

							if (viewMin > diff)
							{
								int addIndex = info.listIndex;
								addIndex += GetRightMoveIndex(info.listIndex);

								if (addIndex < listItem.Count)
								{
									chk = true;
									chagned = true;
									item.localPosition += moveV;
									info.listIndex = addIndex;
								}
							}

							if (!chk)
								break;
						}

						// The callback fires once per cell with its final index, not once per
						// wrap.
						if (chagned)
						{
							ScrollViewItemChanged(x, y);
						}
					}
					else
					{
						bool chagned = false;
						while (true)
						{
							bool chk = false;
							float diff = item.localPosition.x + item.rect.xMin + Content.transform.localPosition.x;

							if (viewMax < diff)
							{
								int addIndex = info.listIndex;
								addIndex -= GetLeftMoveIndex(info.listIndex);

								if (addIndex >= 0)
								{
									chk = true;
									chagned = true;
									item.localPosition -= moveV;
									info.listIndex = addIndex;
								}
							}

							if (!chk)
								break;
						}

						if (chagned)
						{
							ScrollViewItemChanged(x, y);
						}
					}

				}
			}
		}

		/*수직 이동*/
		private void CheckItemPositionVertical(Vector2 movedValue)
		{
			if (listItem == null)
				return;

			float viewMin = Viewport.rect.yMin;
			float viewMax = Viewport.rect.yMax;

			// One wrap moves a cell past every live row, VerticalItemCount+1 pitches.
			Vector3 moveV = new Vector3(0, (ItemSize.y + runtimeItemSpace.y) * (verticalSpace.ItemCount + 1), 0);

			for (int x = 0; x < runtimeItemCount.x; x++)
			{
				for (int y = 0; y < runtimeItemCount.y; y++)
				{
					ViewInfo info = listViewInfo[y, x];
					RectTransform item = info.uiTransform;

					// A negative delta means content moved down, so cells that dropped below the
					// viewport wrap up and take lower indexes.
					if (movedValue.y < 0)
					{
						bool chagned = false;
						while (true)
						{
							bool chk = false;
							float diff = item.localPosition.y + item.rect.yMax + Content.transform.localPosition.y;

							if (viewMin > diff)
							{
								int addIndex = info.listIndex;
								addIndex -= GetTopMoveIndex(info.listIndex);

								if (addIndex >= 0)
								{
									chk = true;
									chagned = true;
									item.localPosition += moveV;
									info.listIndex = addIndex;
								}
							}

							if (!chk)
								break;
						}

						if (chagned)
						{
							ScrollViewItemChanged(x, y);
						}
					}
					else
					{
						bool chagned = false;
						while (true)
						{
							bool chk = false;
							// The cell's bottom edge in viewport space; once it is above the
							// viewport top, the cell wraps below.
							float diff = item.localPosition.y + item.rect.yMin + Content.transform.localPosition.y;

							if (viewMax < diff)
							{
								int addIndex = info.listIndex;
								addIndex += GetBottomMoveIndex(info.listIndex);

								if (addIndex < listItem.Count)
								{
									chk = true;
									chagned = true;
									item.localPosition -= moveV;
									info.listIndex = addIndex;
								}
							}

							if (!chk)
								break;
						}

						if (chagned)
						{
							ScrollViewItemChanged(x, y);
						}
					}
				}
			}
		}

		/*아이템 Transform 위치를 수평, 수직 확인 후 변경*/
		private void CheckItemPosition(Vector2 moveValue)
		{
			// Each axis is checked only when it scrolls, so a grid scrolling both ways can recycle
			// on both in one call.
			if (IsHorizontal)
			{
				CheckItemPositionHorizontal(moveValue);
			}
			if (IsVertival)
			{
				CheckItemPositionVertical(moveValue);
			}
		}

		/*스크롤 하는 방향을 파악하기 위해 사용하는 변수*/
		private Vector2 checkedScrollPos = Vector2.zero;
		/// <summary>
		/// The delta is previous minus new: normalized x increasing gives a negative x delta,
		/// meaning content moved left.
		/// </summary>
		private void OnScroll(Vector2 scrollValue)
		{
			CheckItemPosition(checkedScrollPos - scrollValue);
			checkedScrollPos = scrollValue;
		}

		/// <summary>
		/// Covers hidden cells too, so the result can pass the list's end. An empty grid yields
		/// int.MinValue.
		/// </summary>
		public int GetViewItemMaxIndex()
		{
			int index = int.MinValue;
			foreach (ViewInfo v in listViewInfo)
			{
				index = Mathf.Max(index, v.listIndex);
			}
			return index;
		}

		/// <summary>
		/// Covers hidden cells too. An empty grid yields int.MaxValue.
		/// </summary>
		public int GetViewItemMinIndex()
		{
			int index = int.MaxValue;
			foreach (ViewInfo v in listViewInfo)
			{
				index = Mathf.Min(index, v.listIndex);
			}
			return index;
		}

		private void Awake()
		{
			// Recycling depends on this listener, so moving the content without a ScrollRect value
			// change leaves cells unrecycled.
			Scroll.onValueChanged.AddListener(OnScroll);

			// A template placed in the scene is hidden so it does not appear among the grid's
			// cells.
			if (itemPrefab.gameObject.activeInHierarchy)
			{
				itemPrefab.gameObject.SetActive(false);
			}
		}
	}
}
