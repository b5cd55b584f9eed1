/*
 * Base class for one entry in an archive list. An entry stores a content id, shows or hides an
 * unread marker, and reports each button click as its current id.
 */
using System;
using Jallalio.UI;
using UniRx;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Jallalio.Home.ScenarioArchive.UI
{
    public class ArchiveContentBase : MonoBehaviour
    {
        #region SerializeField
        [SerializeField] private GameObject goUnread;
        [SerializeField] protected ButtonEx button;
        #endregion

        #region Property
        /// <summary>
        /// -1 means no id has been assigned yet. List views skip an entry whose ContentId already
        /// equals the incoming id, so a fresh entry always gets filled the first time.
        /// </summary>
        public int ContentId { get; private set; } = -1;
        /// <summary>
        /// ContentId is read when the click happens, so a later SetContentId changes the id that
        /// clicks report.
        /// </summary>
        public IObservable<int> OnClick => button.OnClickAsObservable().Select(_ => ContentId);
        #endregion

        public void SetContentId(int id)
        {
            ContentId = id;
        }

        public void SetUnread(bool active)
        {
            goUnread.SetActive(active);
        }
    }
}
