/*
 * A SubStoryImage that maps an id to its archive image path. A null or empty id gives an empty
 * path.
 */
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
    public class SubStoryArchiveImage : SubStoryImage
    {
        protected override string GetPath(string id)
        {
            if (string.IsNullOrEmpty(id)) return string.Empty;
            return AssetPath.ToSubStoryArchiveImage(id);
        }
    }
}
