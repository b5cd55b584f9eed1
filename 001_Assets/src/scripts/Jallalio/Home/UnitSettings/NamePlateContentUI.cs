/*
 * Shows a unit's name plate: rarity icon, style icon, name and nickname. The model overload casts
 * the display rarity and style to enums and passes them to the explicit overload. That overload
 * writes them back as ints into the icons' reactive fields. The icons are optional, but both texts
 * must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;

using Jallalio.Model;
using Jallalio.UI;

namespace Jallalio.Home.UnitSettings
{
    public class NamePlateContentUI : MonoBehaviour
    {
        [SerializeField] RarityIconImage rarityImage;
        [SerializeField] StyleIconImage styleImage;
        [SerializeField] Text txtNickname;
        [SerializeField] Text txtName;

        public void SetView(UserUnitModel model)
        {
            SetView(model.UnitName, model.Nickname, (Rarity)model.DisplayRarity, (Style)model.Style);
        }

        public void SetView(string name, string nickName, Rarity rarity, Style style)
        {
            if(rarityImage != null)
            {
                rarityImage.rarity.Value = (int)rarity;
            }

            if(styleImage != null)
            {
                styleImage.style.Value = (int)style;
            }

            txtName.text = name;
            txtNickname.text = nickName;
        }
    }
}
