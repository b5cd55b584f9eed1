/*
 * A popup row showing one received resource, instantiated from one of two prefabs under the given
 * parent. Create loads the plain row, which SetView fills with name and amount. CreateReplaceVer
 * loads a variant that SetViewReplace fills with the original resource, its replacement and the
 * replacement amount.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.PresentBox
{
    /// <summary>
    /// ポップアップのリソースリスト部分
    /// </summary>
    public class ReceivePopupContent : MonoBehaviour
    {
        [SerializeField] Text txtNickname;
        [SerializeField] Text txtName;
        [SerializeField] Text txtAmount;
        [SerializeField] Text txtReplace;
        [SerializeField] GameObject goSeparateLine;

        public static ReceivePopupContent Create(UnityEngine.Transform parent)
        {
            var path = "Prefabs/UI/Common/Popup/ReceivePopupContent";
            return Jallalio.UI.UICreator.Create<ReceivePopupContent>(path, parent);
        }

        /// <summary>
        /// 置き換え表示用のプレファブ
        /// </summary>
        public static ReceivePopupContent CreateReplaceVer(UnityEngine.Transform parent)
        {
            var path = "Prefabs/UI/Common/Popup/ReceiveReplacePopupContent";
            return Jallalio.UI.UICreator.Create<ReceivePopupContent>(path, parent);
        }

        /// <summary>
        /// Writes the display name and an "x"-prefixed amount, e.g. amount 3 becomes "x3", hides
        /// the replacement label and always shows the separator line.
        /// </summary>
        public void SetView(ResourceType resource_type, int resource_id, int amount)
        {
            var name = ResourceName.GetName(resource_type, resource_id);
            txtName.text = $"{name}";
            txtAmount.text = $"x{amount}";
            txtReplace.gameObject.SetActive(false);
            goSeparateLine.SetActive(true);
        }

        /// <summary>
        /// Fills one row of a replacement group: the original name appears only on the first row
        /// and the separator only on the last, while every row shows the replacement's name and
        /// amount.
        /// </summary>
        public void SetViewReplace(ResourceType resource_type, int resource_id, int amount,ResourcePair replaceResource, bool isFirst, bool isLast)
        {
            var replace_resource_type = replaceResource.resource_type;
            var replace_resource_id = replaceResource.resource_id;
            var replace_amount = replaceResource.amount;
            var replace_name = ResourceName.GetName(replace_resource_type, replace_resource_id);
            
            // Cleared first so rows that are not first, and first rows of non-unit resources, show
            // no nickname.
            txtNickname.text = string.Empty;

            if (isFirst)
            {
                var name = ResourceName.GetName(resource_type, resource_id);
                // For units the master unit record replaces the generic resource name and also
                // supplies the nickname.
                if(resource_type == ResourceType.Unit){
                    var unit = Jallalio.Master.Unit.Get(resource_id);
                    name = unit.Name;
                    txtNickname.text = unit.nickname;
                }
                txtName.text = $"{name}";
            }
            else
            {
                txtName.text = string.Empty;
            }
            goSeparateLine.SetActive(isLast);
            txtReplace.gameObject.SetActive(true);
            txtReplace.text = $"{replace_name}";
            // The amount shown is the replacement's, so the amount argument is not displayed by
            // this method.
            txtAmount.text = $"x{replace_amount}";
        }
    }
}
