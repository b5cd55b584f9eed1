using Jallalio.Home.Gacha.Model;
using Jallalio.Master;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jallalio.Home.Gacha
{
	/// <summary>
	/// GachaEffectModel Classクラス
	/// </summary>
	public class GachaEffectModel
	{
		/// <summary>今回ガチャ取得したユニットのリスト</summary>
		private List<int> newUnitIdsList;
		/// <summary>保有ユニットリスト</summary>
		private int[] possessionUnitIdsBeforeGacha;

		/// <summary>
		/// 取得したユニット情報
		/// </summary>
		public GachaResultDTO.Unit[] Units { get; private set; }
		/// <summary>
		/// 現在のユニットインデックス情報
		/// </summary>
		public int CurrentUnitIndex { get; private set; }
		/// <summary>
		/// ユニット数
		/// </summary>
		public int UnitCount { get; private set; }
		/// <summary>
		/// 現在の状態
		/// </summary>
		public int CurrentState { get; private set; }
		/// <summary>
		/// スキップフラグ
		/// </summary>
		public bool IsSkip { get; private set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="units">ユニット</param>
		/// <param name="before">ガチャ実行前の所持ユニットリスト</param>
		public GachaEffectModel(GachaResultDTO.Unit[] units, int[] before)
		{
			// units must not be null, because its Length is read below. Units is kept as the given
			// array, and SkipState later replaces it with a filtered one.
			this.Units = units;
			this.possessionUnitIdsBeforeGacha = before;
			this.CurrentUnitIndex = 0;
			this.UnitCount = units.Length;
			this.newUnitIdsList = new List<int>();
			// State starts at 1. The page moves it through 2 to 10 as animator scenes are entered.
			this.CurrentState = 1;
			this.IsSkip = false;
		}
		/// <summary>
		/// 状態設定
		/// </summary>
		/// <param name="state">状態</param>
		public void SetState(int state)
		{
			this.CurrentState = state;
			switch (this.CurrentState)
			{
				// Only state 9 changes IsSkip, and nothing here sets it back to false, so skip
				// mode lasts for the rest of this model.
				case 9:
					this.IsSkip = true;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// 現在インデックスが指しているユニットのIDを取得する
		/// </summary>
		/// <returns>ユニットの取得</returns>
		public int GetCurrentUnitID()
		{
			return this.Units[this.CurrentUnitIndex].UnitId;
		}

		/// <summary>
		/// 現在インデックスが指しているユニットのレアリティを取得する
		/// </summary>
		/// <returns>ユニットのレアリティ</returns>
		public int GetCurrentUnitRarity()
		{
			return Master.Unit.Get(this.GetCurrentUnitID()).rarity;
		}

		/// <summary>
		/// 現在インデックスが指しているユニットのエフェクトタイプを取得する
		/// </summary>
		/// <returns>ユニットのエフェクトタイプ</returns>
		public int GetCurrentUnitEffectType()
		{
			return this.Units[this.CurrentUnitIndex].EffectType;
		}

		/// <summary>
		/// 取得ユニットのキュアシートネームの取得
		/// </summary>
		public string[] GetCueSheetNames()
		{
			List<string> cueSheetNames = new List<string>();
			foreach (var Unit in this.Units) {
				// The loop variable is not used. The name comes from moving CurrentUnitIndex
				// across every unit, which leaves the index equal to Units.Length after the loop.
				cueSheetNames.Add(CueSheetName.GetGachaVoice(this.GetCurrentUnitID()));
				this.CurrentUnitIndex++;
			}
			// This reset must follow the loop. Otherwise the next GetCurrentUnitID would index
			// past the end of Units.
			this.CurrentUnitIndex = 0;
			return cueSheetNames.ToArray();
		}

		/// <summary>
		/// 現在のユニットインデックスを１つIncrementする
		/// </summary>
		public void IncreaseCurrentUnitIndex()
		{
			this.CurrentUnitIndex++;
		}

		/// <summary>
		/// 現在のユニットが今回ガチャで新規入手でのかの真偽値
		/// </summary>
		/// <returns>真偽値</returns>
		public bool IsCurrentUnitNew()
		{
			return IsUnitNew(this.GetCurrentUnitID());
		}

		/// <summary>
		/// 指定ユニットが今回ガチャで新規入手でのかの真偽値
		/// </summary>
		/// <param name="unitId">ユニットID</param>
		/// <param name="onlyCheck">
		/// ガチャにより取得したユニットリストへの追記を行うか否か
		/// 状態が思わしくないためガチャによる取得ユニットから最初に検出したユニットのみ、
		/// ガチャ画面への遷移で判定したフラグを、伝えるために一時的に使っている状態
		/// 正しい認識は、すべてのスキップ時に, 正しく判定する必要がある
		/// </param>
		/// <returns>真偽値</returns>
		public bool IsUnitNew(int unitId, bool onlyCheck = false)
		{
			//既存非新規フラグ
			if (this.possessionUnitIdsBeforeGacha.Contains(unitId))
			{
				return false;
			}

			//見出済みフラグ
			if (newUnitIdsList.Contains(unitId))
			{
				// A duplicate ID within one gacha result is new only the first time. For [A, A]
				// with A not owned before, the results are true, then false.
				return false;
			}

			//見出リストに追記するか？
			if (!onlyCheck) {
				// When onlyCheck is true, the seen list is left unchanged, so a later display of
				// the same unit can still report it as new.
				newUnitIdsList.Add(unitId);
			}
			return true;
		}

		/// <summary>
		/// 残りユニットの有無の真偽値
		/// </summary>
		/// <returns>真偽値</returns>
		public bool ExistRemainingUnits()
		{
			// This compares against the last index. With 3 units it is true at index 0 and 1 and
			// false at 2. With 0 units it is always false.
			return this.CurrentUnitIndex < this.UnitCount - 1;
		}

		/// <summary>
		/// スキップ時処理
		/// </summary>
		public int SkipState()
		{
			//スキップフラグ//
			IsSkip = true;

			//リストの再構築//
			this.Units = this.Units
				.Select((Unit, i) => new
				{
					Unit = Unit,
					Index = i,
				})
				.Where(ano => ano.Index >= CurrentUnitIndex) //現在のインデックス以降を参照
				.GroupBy(ano => ano.Unit.UnitId) //現在以降にあるキャラクター帰還でユニークなキャラクターをグルーピングします
				.Select(ano => ano.FirstOrDefault()) //グルーピングしたユニットの初期値を取得しユニットIDベースでユニークなユニットのみ取得んします
				.Select(ano => ano.Unit) //無名でラップされているユニットを展開します
				.Where(Unit => this.IsUnitNew(Unit.UnitId, true)) //新規配属のチェック
				.Select(unit => unit)
				.ToArray(); //その中からユニークな物のみを取得します。

			//ユニットベースの先読みして全件新規でスキップインデックスに変更する//
			this.CurrentUnitIndex = 0;
			// If no unit is left, 0 is returned and UnitCount keeps its old value. The page treats
			// 0 as having nothing left to show.
			if (this.Units.Length == 0)
			{
				return 0;
			}
			// UnitCount must match the rebuilt array, so that ExistRemainingUnits walks only the
			// remaining new units.
			this.UnitCount = this.Units.Length;
			// The effect type of the first remaining new unit becomes the Scene4 route.
			return this.GetCurrentUnitEffectType();
		}
	}

}
