/*
 * Shows a unit card texture from an asset bundle and can crop it horizontally around a per-unit
 * center. SetUnit stores whether to crop and the center percentage from the unit master, then
 * forces the id to notify so the texture reloads. When a texture is set and cropping is on, the
 * raw image's UV rect is narrowed to the widget width and centered on that percentage.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using DG.Tweening;

namespace Jallalio.UI
{
    public class UnitCard : TextureFromAssetBundle<int?>
    {
        private ReactiveProperty<int?> unitID = new ReactiveProperty<int?>();
        [SerializeField] RectTransform rectTransform;
        public bool IsAdjustCenterPos { get; private set; }
        public int cardCenterPosInt { get; private set; }

        private RectTransform RectTransform
        {
            get
            {
                if (rectTransform == null)
                {
                    rectTransform = this.GetComponent<RectTransform>();
                }
                return rectTransform;
            }
        }
    

        /// <summary>
        /// ユニットをセットする
        /// </summary>
        /// <param name="unitID">ユニットInt</param>
        /// <param name="adjustCenterPos">ユニットポジションを調整するかどうか</param>
        public void SetUnit(int? unitID, bool adjustCenterPos = false)
        {
            IsAdjustCenterPos = adjustCenterPos;
            // Stored before the id notifies, because a load finishing during that call reaches
            // AdjustCenterPos and reads it.
            cardCenterPosInt = GetCardCenterPos(unitID);
            this.unitID.SetValueAndForceNotify(unitID);
        }

        /// <summary>
        /// ユニットカードのセンターポジションをマスターから取得する
        /// </summary>
        private int GetCardCenterPos(int? unitID)
        {
            // 50 is the middle of the card and is also the fallback for a unit missing from the
            // master.
            if(unitID == null) return 50;

            int id = (int)unitID;
            var uint_master = Jallalio.Master.Unit.Get(id);
            return uint_master != null ? uint_master.card_center_pos : 50;
        }

        protected override IReadOnlyReactiveProperty<int?> ID
        {
            get
            {
                return unitID;
            }
        }

        protected override string GetPath(int? id)
        {
            if (id == null)
            {
                return string.Empty;
            }
            if (id == 0)
            {
                return string.Empty;
            }

            return AssetPath.ToUnitCard((int)id);
        }

        protected override void OnSetTexture(UnityEngine.Texture t)
        {
            base.OnSetTexture(t);

            // A null texture or disabled adjustment leaves the UV rect as it was.
            if (t != null && IsAdjustCenterPos)
            {
                AdjustCenterPos(t);
            }
        }

        void AdjustCenterPos(UnityEngine.Texture texture)
        {
            //ユニットごとにカードセンターポジションを変更する処理　/////////////////////////////////////////////////////////////////////////

            var centerPos = cardCenterPosInt / 100f;
            
            //UVRect取得 矩形（____________x, y, width, height）
            var uvRect = rawImage.uvRect;

            var texeture_width_pix = texture.width;
            // One UV unit spans the whole texture width, so this turns the widget's rect width
            // into a fraction, e.g. 256 on a 1024-pixel texture gives 0.25.
            uvRect.width = RectTransform.rect.width / texeture_width_pix;

            //uvRectをcenterPosの値にセット
            uvRect.x = centerPos - uvRect.width / 2;

            //反映処理
            rawImage.uvRect = uvRect;
        }

        protected override void Reset()
        {
            base.Reset();
            rectTransform = this.GetComponent<RectTransform>();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            unitID.Dispose();
        }
        /// <summary>
        /// Takes the center directly instead of from the master, and always turns cropping on.
        /// </summary>
        public void DebugSetUnit(int id,int pos)
        {
            IsAdjustCenterPos = true;
            cardCenterPosInt = pos;
            unitID.SetValueAndForceNotify(id);
        }
        
    }
}
