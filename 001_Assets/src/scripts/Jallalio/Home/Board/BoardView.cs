/*
 * Builds and drives the board screen. Create loads a prefab that holds the squares, a unit icon, a
 * marker, a detail view and a status view. Pan, zoom and tap go through BoardTouchHandler.
 * Initialize links the handler's tap to OnTapBoard, SetView creates or refreshes one
 * BoardSquareContent per square ID from a BoardModel, and PageOpen sizes the touch area and tweens
 * to the target. squareContentList is the only record of the created squares, and square lookups
 * and click streams are built from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using UniRx; using Unit = UniRx.Unit;
using UniRx.Triggers;
using Jallalio.Master;

using Jallalio.UI;
using Jallalio.Home.Board.UI;

namespace Jallalio.Home.Board
{
    public class BoardView : MonoBehaviour
    {
        public static BoardView Create()
        {
            string path = $"Prefabs/UI/Board/BoardView";
            return UICreator.CreatePage<BoardView>(path);
        }

        [SerializeField]
        private BoardTouchHandler touchHandler;

        [SerializeField]
        private Transform squareParent;
        [SerializeField]
        private Transform transitionParent;
        [SerializeField]
        private GameObject unitParent;
        [SerializeField]
        private BoardSquareDetailView detailView;
        [SerializeField]
        private BoardStatusView statusView;

        [SerializeField]
        private RectTransform targetCenter;

        [SerializeField]
        private ButtonEx btnStatus;

        [SerializeField]
        private Transform home;

        [SerializeField]
        private RectTransform marker;
        [SerializeField]
        private Vector2 markerSizeInSquare;

        private UnitIcon unitIcon;

        private List<BoardSquareContent> squareContentList = new List<BoardSquareContent>();

        private Subject<Unit> onTap = new Subject<Unit>();

        #region public掲要素

        public BoardSquareDetailView DetailView { get { return detailView; } }
        public BoardStatusView StatusView { get { return statusView; } }

        /// <summary>
        /// The merge covers only the squares in the list when the property is read, so subscribe
        /// after SetView has created them.
        /// </summary>
        public IObservable<BoardSquareContent> OnClickIcon { get { return Observable.Merge(squareContentList.Select(square => square.OnClick)); } }
        public IObservable<Unit> OnClickStatus { get { return btnStatus.OnClickAsObservable(); } }

        /// <summary>
        /// Fires each time the touch handler reports a tap, once Initialize has run.
        /// </summary>
        public IObservable<Unit> OnTapBoard { get { return onTap; } }

        public Transform Home { get { return home; } }
        public Vector3 TargetPosition { get { return targetCenter.localPosition; } }

        public void SetPositionUseTween(Vector3 target, Vector3 self, Action onStart = null, Action onComplete = null)
        {
            touchHandler.SetPositionUseTween(target, self, onStart, onComplete);
        }

        /// <summary>
        /// SquareContent取得方法
        /// </summary>
        /// <returns>The square content.</returns>
        public BoardSquareContent GetSquareContent(int square_id)
        {
            var content = squareContentList.Find(square => square.SquareID == square_id);
            return content;
        }
        #endregion public掲要素

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Initialize()
        {
            touchHandler.SetTap(() =>
                            {
                                onTap.OnNext(UniRx.Unit.Default);
                            });
        }

        /// <summary>
        /// データセットする系のアレ
        /// </summary>
        /// <param name="model">Model.</param>
        public void SetView(BoardModel model)
        {
            // 全部のデータ突っ込む
            Dictionary<int, BoardSquare> commonData = model.UserBoardModel.BoardSquareData;
            unitParent.gameObject.SetActive(true);

            // The unit icon is created on the first SetView and reused afterwards.
            if (unitIcon == null)
            {
                unitIcon = UnitIcon.Create(unitParent.transform);
                unitIcon.GetComponent<RectTransform>().FixParent();
            }
            unitIcon.SetDataInBoard(model.UserUnit);

            // SQ
            commonData.ForEach(kvp =>
            {
                // ID(0始まりなので、-1しておく)
                int position_id = kvp.Key - 1;
                BoardSquare common = kvp.Value;

                // Square IDs start at 1 while flags and positions start at 0, so square 1 reads
                // index 0; every ID must fit the bit arrays and the position list.
                bool transitionFlag = model.TransitionFlags.BitArray[position_id];
                bool conditionFlag = model.ConditionFlags.BitArray[position_id];
                bool materialFlag = model.MaterialFlags.BitArray[position_id];
                bool openFlag = model.OpenFlags.BitArray[position_id];

                Vector2 position = model.Information.Positions.ElementAt(position_id);
                // square_id_from 0 means the square has no earlier square and gets Vector2.zero;
                // otherwise it gets that square's position, for example from 3 reads Positions[2].
                Vector2 from = (common.square_id_from == 0) ? Vector2.zero : model.Information.Positions.ElementAt(common.square_id_from - 1);

                BoardSquarePrefabDTO dto = new BoardSquarePrefabDTO(
                    transitionFlag, conditionFlag, materialFlag, openFlag,
                    common.square_id, common.square_id_from, common.square_type, common.square_type_value,
                    position, from
                );

                // 一個ずつ...だけども、これ横着できんのか
                GetOrCreate(dto);
            });

            // Per-board squares pass through the same GetOrCreate, so one with the same ID as a
            // shared square updates that content instead of adding another, and its data, applied
            // last, is what shows.
            var uniqueData = model.UserBoardModel.BoardSquareUniqueData;
            uniqueData.ForEach(kvp =>
            {
                // ID(0始まりなので、-1しておく)
                int position_id = kvp.Key - 1;
                BoardSquareUnique unique = kvp.Value;

                bool transitionFlag = model.TransitionFlags.BitArray[position_id];
                bool conditionFlag = model.ConditionFlags.BitArray[position_id];
                bool materialFlag = model.MaterialFlags.BitArray[position_id];
                bool openFlag = model.OpenFlags.BitArray[position_id];

                Vector2 position = model.Information.Positions.ElementAt(position_id);
                Vector2 from = (unique.square_id_from == 0) ? Vector2.zero : model.Information.Positions.ElementAt(unique.square_id_from - 1);

                BoardSquarePrefabDTO dto = new BoardSquarePrefabDTO(
                    transitionFlag, conditionFlag, materialFlag, openFlag,
                    unique.square_id, unique.square_id_from, unique.square_type, unique.square_type_value,
                    position, from
                );

                // 一個ずつ...だけども、これ横着できんのか
                GetOrCreate(dto);
            });

            // Hides the detail panel and refreshes the status view after all squares are set.
            detailView.Hide(null);
            statusView.SetView(model);
        }

        public void SetMarker(Transform parent)
        {
            // Moves the marker under the given parent, centres it and gives it the in-square size.
            marker.SetParent(parent);
            marker.localPosition = Vector3.zero;
            marker.sizeDelta = markerSizeInSquare;
        }

        public void SetActiveMarker(bool b)
        {
            marker.gameObject.SetActive(b);
        }

        /// <summary>
        /// デカイので、GetOrCreateで生成したりしたものだけを扱うようにする。
        /// </summary>
        /// <param name="dto">Dto.</param>
        private void GetOrCreate(BoardSquarePrefabDTO dto)
        {
            // Content is reused by square ID, so repeated SetView calls refresh squares instead of
            // creating duplicates.
            var content = squareContentList.Find(square => square.SquareID == dto.square_id);
            if (content == null)
            {
                // なければ生成する
                content = BoardSquareContent.Create(squareParent);

                // リストに突っ込む
                squareContentList.Add(content);
            }

            // 親を作り直し
            content.SetTransitionParent(content.transform);
            // SetView runs while the transition is parented under the content itself; it is then
            // moved under the shared transitionParent.
            content.SetView(dto);

            // SetView(dto)で位置わからんくなる仕様もよくない
            content.SetTransitionParent(transitionParent);
        }

        /// <summary>
        /// 表に出される時に動作する系のアレ
        /// </summary>
        public void PageOpen(BoardInformation information)
        {
            // maxPosition uses the absolute x and y of targetCenter.
            Vector2 maxPosition = new Vector2(Mathf.Abs(targetCenter.localPosition.x), Mathf.Abs(targetCenter.localPosition.y));

            // The focus uses the largest x and the largest absolute y among the square positions;
            // Max throws if Positions is empty.
            float maxX = information.Positions.Max(pos => pos.x);
            float maxY = information.Positions.Max(pos => Mathf.Abs(pos.y));
            Vector2 focusPosition = new Vector2(maxX, maxY);
            float averageRate = touchHandler.Average;

            // The screen size in pixels serves as the display size for the touch handler.
            Vector2 dsp = new Vector2(Screen.width, Screen.height);

            // 正規化
            touchHandler.SetInit(dsp, focusPosition, maxPosition);

            // Tweens from the home position towards the target centre at a zoom of at least the
            // midpoint rate.
            SetPositionUseTween(TargetPosition, Home.localPosition);
            statusView.Show();

            SetActiveMarker(false);
        }

        /// <summary>
        /// ボード自体の表示を
        /// </summary>
        public void Show()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// ボード自体を隠す
        /// Back用
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// キャンセル用
        /// </summary>
        public void SetCancelAction(Action action)
        {
            // The action runs at the start of every drag on the board.
            touchHandler.OnPointerDownAction = action;
        }

        private void OnDestroy()
        {
            // Completes tap delivery when the view is destroyed.
            onTap.DisposeSafe();
        }
    }
}
