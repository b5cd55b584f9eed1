/*
 * Lets the player choose a unit for one deck member slot. The model adds the slot's member data
 * and the character IDs already in the deck to the unit list. The page reads both from its open
 * data, creates its view only once, and wires two actions. A unit click downloads that character's
 * voice cue sheet, plays the voice, swaps the unit into the simulated deck and goes back. Remove
 * empties the slot and goes back.
 */
using Jallalio.Home.UI;
using Jallalio.Home.UnitSettings;
using Jallalio.Home.Deck.UI;
using Jallalio.Master;
using Jallalio.Model;
using Jallalio.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.Deck
{
    /// <summary>
    /// デッキ編成上衣チームメンバーの編成で使用する
    /// </summary>
    public class TeamSelectUnitModel : Jallalio.Home.UnitSettings.UnitListModel
    {
        public Jallalio.Model.DeckMemberDTO TargetInfo { get; private set; }

        public int[] InDeckCharacterIdList;

        public TeamSelectUnitModel(string pageName, Jallalio.Model.DeckMemberDTO targetInfo, int[] characterIdList) : base(pageName)
        {
            Update(targetInfo, characterIdList);
        }

        /// <summary>
        /// The base list is refreshed before the target slot and character list are replaced.
        /// </summary>
        public void Update(Jallalio.Model.DeckMemberDTO targetInfo, int[] characterIdList)
        {
            Update();
            TargetInfo = targetInfo;
            InDeckCharacterIdList = characterIdList;
        }

        /// <summary>
        /// 指定キャラがデッキに入っているかどうか
        /// </summary>
        /// <param name="unitId">指定ユニットのユニットID</param>
        public bool InDeckCharacterByUnitId(int unitId)
        {
            var targetCharacterId = Jallalio.Master.Unit.Get(unitId).character_id;

            var preUnit = Jallalio.Master.Unit.Get(TargetInfo.unitId);
            if (preUnit != null && targetCharacterId == preUnit.character_id)
                return false;

            return InDeckCharacterIdList.Contains(targetCharacterId);
        }
    }

    public class TeamSelectUnitPage : UnitListPage
    {
        public const string DATA_KEY_TARGET_UNIT_INFO = "target_unit_info";
        public const string DATA_KEY_DECK_CHARACTER_ID_LIST = "character_id_list";

        public override PageType PageType
        {
            get { return PageType.TeamOrganaizationSelectUnit; }
        }

        public override BGMType BGMType
        {
            get { return BGMType.DontChange; }
        }

        public override void Open(Dictionary<string, object> data)
        {
            base.Open(data);
        }

        public override void Close(PageType destination)
        {
            base.Close(destination);
            view.Hide();
        }

        public override void RegisterToBackStack()
        {
            // BOXとはpagenameが違うのでBack対象にしない
        }

        protected override void InitializeOrigin()
        {
            (view as TeamSelectUnitView).OnClickIcon.Subscribe(id =>
            {
                Loading.Instance.Hide();

                var characterId = Jallalio.Master.Unit.Get(id).character_id;
                // The voice plays and the deck changes only after the cue sheet has loaded;
                // Take(1) reacts to that single completion.
                DownloadVoice(characterId).Take(1).Subscribe(_ =>
                {
                    SoundManager.Instance.PlayVoice(CueName.GetTeam(characterId), true);
                    DeckSelectModelBase.SimulateDeck.ChangeUnit(id, (model as TeamSelectUnitModel).TargetInfo);
                    BackManager.Back();
                }).AddTo(disposable);
            }).AddTo(disposable);

            (view as TeamSelectUnitView).OnRemove.Subscribe(_ =>
            {
                // Removal clears the target slot in the simulated deck before the page steps back.
                DeckSelectModelBase.SimulateDeck.RemoveUnit(0, (model as TeamSelectUnitModel).TargetInfo);
                BackManager.Back();
            }).AddTo(disposable);
        }

        protected override void UpdateModel(Dictionary<string, object> data)
        {
            // These defaults stand in when a key is missing or a cast fails: the error is logged,
            // and the model gets an empty member and a one-element array holding 0.
            DeckMemberDTO dto = new DeckMemberDTO();
            int[] characterIdList = new int[1];
            try
            {
                dto = (DeckMemberDTO)data[DATA_KEY_TARGET_UNIT_INFO];
                characterIdList = (int[])data[DATA_KEY_DECK_CHARACTER_ID_LIST];
            }
            catch(Exception e)
            {
                Debug.LogError("error : " + e.Message);
            }

            if (model == null)
                model = new TeamSelectUnitModel(PageName, dto, characterIdList);
            else
                (model as TeamSelectUnitModel).Update(dto, characterIdList);
        }

        protected override void UpdateView()
        {
            // Initialize, and with it the event wiring, runs only when the view is first created;
            // later openings just redraw it.
            if (view == null)
            {
                view = TeamSelectUnitView.Create();
                Initialize();
            }
            view.SetView(model);
            view.Show();
        }

        IObservable<UniRx.Unit> DownloadVoice(int characterId)
        {
            // AsSingleUnitObservable turns the download into one Unit emitted when it finishes.
            return SoundManager.Instance.DownLoadAndRegisterCueSheet(CueSheetName.GetTeam(characterId), false).AsSingleUnitObservable();
        }
    }
}
