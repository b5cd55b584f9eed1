/*
 * Shows one selectable background entry: SetContent stores the id, sets the thumbnail and fills
 * the name and comment from the background master data.
 */
using System;
using Jallalio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Profile
{
    public class BGSelectContentView : MonoBehaviour
    {
        #region publilcs

        public static BGSelectContentView Create(Transform parent)
        {
            var path = $"Prefabs/UI/Profile/BGContent";
            return UICreator.Create<BGSelectContentView>(path, parent);
        }

        /// <summary>
        /// 背景ID
        /// </summary>
        public int BGId { get; private set; }
        /// <summary>
        /// BGId is read when this property is accessed, not on click, so subscribe after SetContent
        /// or the stream carries the earlier id.
        /// </summary>
        public IObservable<int> OnClick => btn.OnClickAsObservable(BGId);

        #endregion

        #region SerializeFields
        [SerializeField]
        BackgroundThumbnailImage Icon;

        [SerializeField]
        Text Name;

        [SerializeField]
        Text Comment;

        [SerializeField]
        ButtonEx btn;
        #endregion

        #region func
        public void SetContent(int bgId)
        {
            BGId = bgId;

            var master = Master.Background.Get(BGId);

            Icon.BGId.Value = BGId;

            Name.text = master.name;
            Comment.text = master.description;
        }
        #endregion
    }
}
