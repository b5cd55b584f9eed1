/*
 * Builds and persists the option sets for filter windows. Each static factory takes a localized
 * title from WordManager and a fixed content name. It builds an array of FilterUnit entries from
 * every value of an enum, from a fixed list of enum values, or from in-period Division master
 * rows, and wraps them in a new instance. Callers keep the chosen ids in SelectedIDList and can
 * Load, Save or Clear them in PlayerPrefs. Every key combines the page name passed in, the content
 * name and the entry id, so one model type holds separate selections per page.
 */
using System.Collections.Generic;
using System.Linq;
using Jallalio.Master;

namespace Jallalio.Model
{
    /// <summary>
    /// フィルターウィンドウのセットアップに渡すパラメータ。
    /// </summary>
    public class FilterContentModel
    {
        /// <summary>
        /// One selectable entry. id holds the integer value used for selection and storage, name
        /// holds the label text, and imageType tells which kind of image goes with it. Entries
        /// built without setting imageType get None, the enum's first and zero value.
        /// </summary>
        public struct FilterUnit
        {
            public int id;
            public string name;
            public ImageType imageType;
        }

        public enum ImageType
        {
            None,
            Style,
        }


        /// <summary>
        /// Ids the user has chosen. The list starts empty and is filled by Load or by callers; it
        /// is what Save writes and what IsSelected checks. Ids keep the order in which they were
        /// added.
        /// </summary>
        public List<int> SelectedIDList { get; private set; } = new List<int>();

		/// <summary>
		/// Stores the pieces as given. SelectedIDList starts empty, so a new model has nothing
		/// selected until Load runs or ids are added.
		/// </summary>
		public FilterContentModel(string title, string contentName, FilterUnit[] pairs)
        {
			this.Title = title;
            this.ContentName = contentName;
            this.Pairs = pairs;
        }

        //タイトル
        public string Title {get; private set;}
        //コンテンツ名(キーに使う)
        public string ContentName  {get; private set;}
        /// <summary>
        /// The entries offered in the window. Load, Save and Clear walk exactly these, so ids
        /// outside this array are never read, written or deleted in PlayerPrefs.
        /// </summary>
        public FilterUnit[] Pairs { get; private set;}


        /// <summary>
        /// True as soon as at least one id is in SelectedIDList; callers use it to decide whether
        /// to apply the filter at all.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return SelectedIDList.Count > 0;
            }
        }

        /// <summary>
        /// Reads a stored 0 or 1 for each entry and appends the ids stored as 1; a missing key
        /// reads as 0 and adds nothing. For example, with page name charalist, content name
        /// _division_ and id 3, the key is Jallalio_Filter_charalist__division__3.
        /// </summary>
        public void Load (string pageName) 
        {
            Pairs.ForEach (pair => {
                int val = UnityEngine.PlayerPrefs.GetInt (string.Format ("Jallalio_Filter_{0}_{1}_{2}", pageName, ContentName, pair.id), 0);
                if (val == 1) {
                    SelectedIDList.Add (pair.id);
                }
            });
        }

        /// <summary>
        /// Writes one key per entry: 1 when its id is in SelectedIDList and 0 otherwise, so a
        /// deselected entry overwrites an older stored 1. The key format must stay identical in
        /// Load, Save and Clear, or stored selections are no longer found.
        /// </summary>
        public void Save (string pageName) 
        {
            Pairs.ForEach (pair => {
                int val = SelectedIDList.Contains(pair.id) ? 1 : 0;
                UnityEngine.PlayerPrefs.SetInt (string.Format ("Jallalio_Filter_{0}_{1}_{2}", pageName, ContentName, pair.id), val);
            });
        }

        /// <summary>
        /// Deletes the stored key of every entry for this page. SelectedIDList in memory is not
        /// touched, so the current selection stays until it is changed separately.
        /// </summary>
        public void Clear (string pageName) 
        {
            Pairs.ForEach (pair => {
                string key = string.Format ("Jallalio_Filter_{0}_{1}_{2}", pageName, ContentName, pair.id);
                UnityEngine.PlayerPrefs.DeleteKey (key);
            });
        }

        //
        //Character Filter
        //
        /// <summary>
        /// キャラクタースタイルのフィルター情報取得
        /// </summary>        
        /// <returns>FilterContentModel</returns>
		public static FilterContentModel Style ()
        {
            var title = WordManager.GetWord("style");
            var contentName = "_style_";
            // Every Style value becomes one entry, in the order Enum.GetValues returns them, which
            // is sorted by value.
            var unions = System.Enum.GetValues (typeof(Style));
            var pairs = new FilterUnit[unions.Length];
            int idx = 0;
            foreach (var union in unions) {
                // Only this factory sets imageType to Style, so the window can show an image for
                // each style entry; entries from the other factories keep None.
                pairs [idx++] = new FilterUnit () {id=(int)union, name=EnumsExtension.GetString((Style)union), imageType=FilterContentModel.ImageType.Style};
            }

			var content = new FilterContentModel(title, contentName, pairs);
            return content;
        }

        /// <summary>
        /// レアリティフィルター情報取得
        /// </summary>        
        /// <returns>FilterContentModel</returns>
		public static FilterContentModel Rarity ()
        {
            var title = WordManager.GetWord("rarity");
            var contentName = "_rarity_";
            var unions = System.Enum.GetValues (typeof(Rarity));
            var pairs = new FilterUnit[unions.Length];
            int idx = 0;
            foreach (var union in unions) {
                pairs [idx++] = new FilterUnit () {id=(int)union, name=EnumsExtension.GetString((Rarity)union)};
            }

            var content = new FilterContentModel(title, contentName, pairs);
            return content;
        }

        /// <summary>
        /// 部隊フィルター情報取得
        /// </summary>        
        /// <returns>FilterContentModel</returns>
        public static FilterContentModel Division ()
        {
            var title = WordManager.GetWord("my_division");
            var contentName = "_division_";
            // Offers only divisions whose start_at to end_at period includes the current time as
            // TimeEx judges it. Ids come from division_id rather than from an enum.
            var divisionAll = Jallalio.Master.Division.GetAll().Where(m => TimeEx.IsWithInPeriod(m.start_at, m.end_at)).ToArray();
            var pairs = new FilterUnit[divisionAll.Length];

            // Writes each in-period division into pairs at position i, with division_id as the id
            // and the master name as the label.
            divisionAll.ForEachWithIncr((i, division) =>
            {
                pairs[i] = new FilterUnit()
                {
                    id = division.division_id,
                    name = division.name
                };
            });

            var content = new FilterContentModel(title, contentName, pairs);
            return content;
        }

        //
        //Weapon Filter
        //

        /// <summary>
        /// 武器タイプのフィルター情報取得
        /// </summary>        
        /// <returns>FilterContentModel</returns>
        public static FilterContentModel WeaponType ()
        {
            var title = WordManager.GetWord("weapon_type");
            var contentName = "_weapon_type_";
            var unions = System.Enum.GetValues (typeof(WeaponType));
            var pairs = new FilterUnit[unions.Length];
            int idx = 0;
            foreach (var union in unions) {
                pairs [idx++] = new FilterUnit () {id=(int)union, name=EnumsExtension.GetString((WeaponType)union)};
            }

            var content = new FilterContentModel(title, contentName, pairs);
            return content;
        }

        //
        //QuestItem Filter
        //
        /// <summary>
        /// QuestItemのタイプのフィルター情報取得
        /// </summary>        
        /// <returns>FilterContentModel</returns>
		public static FilterContentModel QuestItemAllType ()
        {
            var title = WordManager.GetWord("effect_type");
            var contentName = "_quest_item_all_";
            // Offers all QuestItemType values. The select and view-mode variants below share this
            // title but drop some values and use their own content names, so the three keep their
            // stored selections apart.
            var unions = System.Enum.GetValues (typeof(QuestItemType));
            var pairs = new FilterUnit[unions.Length];
            int idx = 0;
            foreach (var union in unions) {
                pairs [idx++] = new FilterUnit () {id=(int)union, name=EnumsExtension.GetString((QuestItemType)union)};
            }
            var content = new FilterContentModel(title, contentName, pairs);
            return content;
        }

        /// <summary>
        /// ConditionItem選択時の絞込み情報取得
        /// </summary>        
        /// <returns>FilterContentModel</returns>
        public static FilterContentModel QuestItemSelectType ()
        {
            var title = WordManager.GetWord("effect_type");
            var contentName = "_quest_item_select_";
            var unions = System.Enum.GetValues (typeof(QuestItemType));
            var list = new List<QuestItemType> ();
            foreach (var union in unions)
            {
                //Gimmick/Boostを押した場合はItemタイプを選べないように
                if (union is QuestItemType.Gimmick || union is QuestItemType.Boost)
                {
                    continue;
                }
                list.Add ((QuestItemType)union);
            }

            // Sized from the filtered list, so the two skipped types leave no empty slots in
            // pairs.
            var pairs = new FilterUnit[list.Count];
            int idx = 0;
            foreach (var union in list) {
                pairs [idx++] = new FilterUnit () {id=(int)union, name=EnumsExtension.GetString((QuestItemType)union)};
            }
            var content = new FilterContentModel(title, contentName, pairs);
            return content;
        }


        /// <summary>
        /// ConditionItem閲覧時の絞込み情報取得
        /// </summary>        
        /// <returns>FilterContentModel</returns>
        public static FilterContentModel QuestItemViewModeType ()
        {
            var title = WordManager.GetWord("effect_type");
            var contentName = "_quest_item_view_mode_";
            var unions = System.Enum.GetValues (typeof(QuestItemType));
            var list = new List<QuestItemType> ();
            foreach (var union in unions)
            {
                // Only Boost is dropped here, so unlike the select variant, Gimmick stays
                // available.
                if (union is QuestItemType.Boost)
                {
                    continue;
                }
                list.Add ((QuestItemType)union);
            }

            var pairs = new FilterUnit[list.Count];
            int idx = 0;
            foreach (var union in list) {
                pairs [idx++] = new FilterUnit () {id=(int)union, name=EnumsExtension.GetString((QuestItemType)union)};
            }
            var content = new FilterContentModel(title, contentName, pairs);
            return content;
        }

        //
        //Material Filter
        //
        /// <summary>
        /// 素材リーダーの素材閲覧モードのフィルター情報取得
        /// </summary>        
        /// <returns>FilterContentModel</returns>
		public static FilterContentModel MaterialViewModeType ()
        {
            var title = WordManager.GetWord("material_type");
            // Shares the content name _item_type_ with OtherViewModeType, so on the same page
            // their keys differ only through the item ids.
            var contentName = "_item_type_";
            // A fixed subset of ItemType; entries appear in the order listed here.
            ItemType[] values = {
                ItemType.RecipeMaterial, 
                ItemType.UnitExp, 
                ItemType.EvolveMaterial, 
                ItemType.BoardMaterial, 
            };
            var pairs = new FilterUnit[values.Length];
            int idx = 0;
            foreach (var value in values) {
                pairs [idx++] = new FilterUnit () {id=(int)value, name=EnumsExtension.GetString((ItemType)value)};
            }

            var content = new FilterContentModel(title, contentName, pairs);
            return content;
        }

        /// <summary>
        /// 素材リーダーのその他モードのフィルター情報取得
        /// </summary>        
        /// <returns>FilterContentModel</returns>
        public static FilterContentModel OtherViewModeType ()
        {
            var title = WordManager.GetWord("item_type");
            var contentName = "_item_type_";
            ItemType[] values = {
                ItemType.Quest, 
                ItemType.RecoverStamina, 
                ItemType.BoostItem, 
                ItemType.BoostWeapon, 
                ItemType.GachaTicket, 
                ItemType.ReleaseScenario, 
            };
            var pairs = new FilterUnit[values.Length];
            int idx = 0;
            foreach (var value in values) {
                // Labels come from GetStringForOther instead of GetString, unlike every other
                // factory in this class.
                pairs [idx++] = new FilterUnit () {id=(int)value, name=EnumsExtension.GetStringForOther((ItemType)value)};
            }

            var content = new FilterContentModel(title, contentName, pairs);
            return content;
        }

        /// <summary>
        /// 素材リーダーのレシピタイプのフィルター情報取得
        /// </summary>        
        /// <returns>FilterContentModel</returns>
        public static FilterContentModel RecipeType ()
        {
            var title = WordManager.GetWord("recipe_type");
            var contentName = "_recipe_type_";
            // Only the Item and Weapon resource types are offered.
            ResourceType[] values = {
                ResourceType.Item, 
                ResourceType.Weapon, 
            };
            var pairs = new FilterUnit[values.Length];
            int idx = 0;
            foreach (var value in values) {
                pairs [idx++] = new FilterUnit () {id=(int)value, name=EnumsExtension.GetString((ResourceType)value)};
            }

            var content = new FilterContentModel(title, contentName, pairs);
            return content;
        }

    }
}
