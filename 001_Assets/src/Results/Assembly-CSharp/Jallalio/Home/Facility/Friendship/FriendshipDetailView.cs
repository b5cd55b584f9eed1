/*
 * Builds and updates the friendship detail screen, which pairs a base character with a chosen
 * buddy. InitView runs once right after Create and resets everything to the no-buddy state.
 * SetBuddyList then spawns one thumbnail per character and merges their clicks into
 * MergedObservable. When a buddy is picked, the page calls BuddyCharacterData,
 * SetFriendshipExpGuge, SwitchButtonView(true) and SetBonusStatus, while FilterDivisionList shows
 * or hides thumbnails by division. The detail button's colour and sound depend on whether a buddy
 * has been set.
 */
using Jallalio.UI;
using System.Collections.Generic;
using System.Linq;
using System; using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Facility.Friendship
{
    public class FriendshipDetailView : ViewBase
    {
        #region SerializeFields
        [SerializeField] Transform parent;
        [SerializeField] private FriendshipFilterButton _btnFilter;
        [SerializeField] private Text txtNoData;
        [SerializeField] private GaugeEx Gauge;
        [SerializeField] private Text txtFriendshipLv;
        [SerializeField] GameObject BlankCharacter;
        [SerializeField] FriendshipDetailSelectedCharacter BaseCharacter;
        [SerializeField] FriendshipDetailSelectedCharacter BuddyCharacter;
        [SerializeField] private Text txtBonusTargetName;
        [SerializeField] private StatusRow[] BonusStatus;

        [SerializeField] private ButtonEx _btnBonusStatusDetail;
        [SerializeField] private Text txtBonusStatusTitle;
        [SerializeField] private Text txtBonusStatusDetailButton;
        /// <summary>
        /// Image on the detail button, fetched in InitView; SwitchButtonView recolours it, so
        /// InitView must run before any other call to SwitchButtonView.
        /// </summary>
        private Image imgBonusStatusDetailButton;
        /// <summary>
        /// Last state passed to SwitchButtonView, kept so that repeated enable calls can skip
        /// restyling.
        /// </summary>
        private bool IsActiveDetailBtn;
        private static readonly string BUTTON_DEFAULT_COLOR_CODE = "#FFFFFF";
        private static readonly string BUTTON_OFF_COLOR_CODE = "#C3C3C3";
        #endregion

        public FriendshipFilterButton btnFilter { get { return _btnFilter;} }
        public ButtonEx btnBonusStatusDetail { get { return _btnBonusStatusDetail; } }
        #region observable
        public IObservable<Unit> OnFilter { get { return btnFilter.OnClick; } }
        public IObservable<int> OnClickCharacter { get; private set; }
        /// <summary>
        /// Set by SetBuddyList and null until then, so subscribe only after that call.
        /// </summary>
        public IObservable<int> MergedObservable { get; private set; }
        /// <summary>
        /// ボーナスステータスの詳細ボタン
        /// </summary>
        public IObservable<Unit> OnBonusStatusDetail
        {
            get { return this.btnBonusStatusDetail.OnClickAsObservable(); }
        }
        #endregion

        /// <summary>
        /// Thumbnails in charaList order; FilterDivisionList needs this set by SetBuddyList first.
        /// </summary>
        public List<FriendshipDetailSelectCharacter> BuddyList { get; private set; }
        public static FriendshipDetailView Create()
        {
            var path = "Prefabs/UI/Facility/Friendship/FriendshipDetailView";
            return UICreator.CreatePage<FriendshipDetailView>(path);
        }

        /// <summary>
        /// 作った後すぐに実行する内容
        /// </summary>
        /// <param name="characterId"></param>
        /// <param name="characterName"></param>
        public void InitView(int characterId, string characterName)
        {
            this.txtNoData.text = WordManager.GetWord("board_msg_division_no_character");
            this.txtNoData.gameObject.SetActive(false);

            this.BaseCharacter.SetData(characterId, characterName);
            this.BuddyCharacter.gameObject.SetActive(false);
            this.BlankCharacter.SetActive(true);
            this.txtFriendshipLv.gameObject.SetActive(false);
            this.Gauge.gameObject.SetActive(false);

            // Clears the bonus target name and puts zero on every status row until a buddy is
            // chosen.
            this.SetBonusStatus("", new Jallalio.Model.Parameter(0, 0, 0, 0, 0, 0));

            // Must be fetched before the SwitchButtonView call below, which assigns this image's
            // colour.
            imgBonusStatusDetailButton = this._btnBonusStatusDetail.GetComponent<Image>();

            this.txtBonusStatusTitle.text = WordManager.GetWord("friendship_bonus_status_title");

            this.txtBonusStatusDetailButton.text = WordManager.GetWord("title_detail");

            this.SwitchButtonView();
        }

        /// <summary>
        /// キャラがセットされている場合と、セットされていない場合でのボタン表示
        /// </summary>
        /// <param name="active"></param>
        public void SwitchButtonView(bool active = false)
        {
            // Only a repeated enable is skipped; disabling always restyles. After one
            // SwitchButtonView(true), a second true returns here, but false goes on.
            if (IsActiveDetailBtn && active) return;
            IsActiveDetailBtn = active;

            if (active)
            {
                this._btnBonusStatusDetail.SetSEId(SE.Click);
            }
            else {
                this._btnBonusStatusDetail.SetSEId(SE.Disabled);
            }

            // The text stays white, and its alpha drops below 1 while the button is disabled.
            this.txtBonusStatusDetailButton.color = new Color(1, 1, 1, active ? 1 : 0.7529412f);

            Color colorButton = new Color();
            // TryParseHtmlString writes the parsed colour into colorButton; if parsing fails, only
            // a log line is written and the image is still given colorButton.
            var result = ColorUtility.TryParseHtmlString(active ? FriendshipDetailView.BUTTON_DEFAULT_COLOR_CODE : FriendshipDetailView.BUTTON_OFF_COLOR_CODE, out colorButton);
            if (result == false)
            {
                Debug.Log("Unknown color code... " + (active ? FriendshipDetailView.BUTTON_DEFAULT_COLOR_CODE : FriendshipDetailView.BUTTON_OFF_COLOR_CODE));
            }

            imgBonusStatusDetailButton.color = colorButton;
        }

        /// <summary>
        /// キャラクター選択肢のリストをGameObjectにして、親コンテナに追加
        /// </summary>
        /// <param name="charaList">キャラクター情報のリスト</param>
        /// <param name="friendshipDict">表示選択肢で使用される親密度レベルの情報</param>
        public void SetBuddyList(IEnumerable<Master.Character> charaList, Dictionary<int, CurrentFriendshipModel> friendshipDict)
        {
            this.BuddyList = new List<FriendshipDetailSelectCharacter>();
            // One thumbnail is created under parent per character. friendshipDict must contain
            // every character_id, or the indexer throws KeyNotFoundException.
            this.BuddyList = charaList.Select(chara =>
            {
                var character = FriendshipDetailSelectCharacter.Create(this.parent);
                character.SetData(chara.character_id, chara.division_id, friendshipDict[chara.character_id].Level.ToString());
                return (character);
            }).ToList();
            // The merged stream emits the id of whichever thumbnail is clicked; with no characters
            // it emits no ids.
            this.MergedObservable = Observable.Merge(this.BuddyList.Select(chara => chara.OnClick));
        }
        /// <summary>
        /// バディに選択ているキャラクターの情報を渡す
        /// </summary>
        /// <param name="characterId"></param>
        /// <param name="characterName"></param>
        public void BuddyCharacterData(int characterId, string characterName)
        {
            this.BuddyCharacter.SetData(characterId, characterName);
            // The blank placeholder is swapped for the buddy slot only on the first call; later
            // calls only replace the data.
            if (this.BuddyCharacter.gameObject.activeSelf) return;
            this.BlankCharacter.SetActive(false);
            this.BuddyCharacter.gameObject.SetActive(true);
        }

        /// <summary>
        /// 親密度のゲージと親密度レベル表記を更新する
        /// </summary>
        /// <param name="exp"></param>
        /// <param name="level"></param>
        public void SetFriendshipExpGuge(float exp, int level)
        {
            // The level is inserted into the localized format string.
            this.txtFriendshipLv.text = string.Format(WordManager.GetWord("friendship_level"), level);
            this.Gauge.value = exp;
            this.txtFriendshipLv.gameObject.SetActive(true);
            // The gauge and level text, hidden by InitView, become visible on the first call and
            // stay visible.
            this.Gauge.gameObject.SetActive(true);
        }
        /// <summary>
        /// ボーナスステータスの表示を更新する
        /// </summary>
        /// <param name="name"></param>
        /// <param name="param"></param>
        public void SetBonusStatus(string name, Jallalio.Model.Parameter param)
        {
            this.txtBonusTargetName.text = name;
            // Each row takes its value by its own StatusType; a row whose type matches none of the
            // five cases keeps its previous value.
            this.BonusStatus.ForEach(item =>
            {
                switch (item.StatusType)
                {
                    case FriendlyStatusType.HP:
                        item.SetStatus(param.hp);
                        break;
                    case FriendlyStatusType.ATTACK:
                        item.SetStatus(param.attack);
                        break;
                    case FriendlyStatusType.DEFENSE:
                        item.SetStatus(param.defense);
                        break;
                    case FriendlyStatusType.SPEED:
                        item.SetStatus(param.speed);
                        break;
                    case FriendlyStatusType.SEARCH:
                        item.SetStatus(param.search);
                        break;
                }
            });
        }

        /// <summary>
        /// キャラリストを絞り込む
        /// 現在指定されている職のIDでフィルタリングする
        /// </summary>
        /// <param name="divisionId"></param>
        public void FilterDivisionList(int? divisionId)
        {
            // The no-data text is hidden first, so it shows only when the current filter matches
            // nothing.
            this.txtNoData.gameObject.SetActive(false);
            // A null division means no filter, so every thumbnail is shown.
            if (divisionId == null)
            {
                this.BuddyList.ForEach(chara =>
                {
                    chara.gameObject.SetActive(true);
                });
                return;
            }

            // Hide all, then re-show the matches. With thumbnails in divisions 1, 3 and 3,
            // filtering on 3 leaves two visible.
            this.BuddyList.ForEach(chara =>
            {
                chara.gameObject.SetActive(false);
            });

            var filtered = this.BuddyList.Where(chara => chara.DivisionId == divisionId && divisionId != null);

            // With no match, everything stays hidden and the no-data message is shown.
            if (filtered.Count() == 0)
            {
                this.txtNoData.gameObject.SetActive(true);
                return;
            }

            filtered.ForEach(chara =>
            {
                chara.gameObject.SetActive(true);
            });
        }
    }
}
