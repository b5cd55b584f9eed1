/*
 * Declares a base type for content DTOs and a content component with a virtual SetView.
 * TipsContent overrides SetView with an empty body. This TipsContent shares its name with the
 * archive entry class in Jallalio.Home.ScenarioArchive.UI.
 */
using UniRx;
using UnityEngine;


namespace Jallalio.UI
{
    public abstract class ContentDTOBase
    {
    }

    public class TipsContentDTO : ContentDTOBase
    {
    }

    public class ContentBase : MonoBehaviour
    {
        public virtual void SetView(ContentDTOBase dto)
        {
        }
    }

    public class TipsContent : ContentBase
    {
        public override void SetView(ContentDTOBase dto)
        {
        }
    }
}
