/*
 * Holds one sort category's buttons with a two-stage selection. A click only records tempID and
 * relights the buttons; Set writes tempID into the SortContentModel; Cancel returns to the model's
 * saved SelectedID. SetData builds one FilterButton per entry in model.Pairs, routes each button's
 * clicks to Temp, and starts from the model's selection. The click subscriptions are disposed in
 * OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallalio.Model;

namespace Jallalio.UI
{
	using UniRx;

	/// <summary>
	/// ソート用ポップアップの中身
	/// </summary>
	public class SortPopupContent : MonoBehaviour
	{
		[SerializeField]
		private Text txtTitle;

		[SerializeField]
		private Transform parent;


		// 生成するボタン
		private FilterButton[] buttons;

		// 大元のモデル
		private SortContentModel model;

		private CompositeDisposable disposable = new CompositeDisposable();

		public static SortPopupContent Create(Transform parent, SortContentModel model)
		{
			var path = "Prefabs/UI/Content/SortPopupContent";
			var content = UICreator.Create<SortPopupContent>(path, parent);
			content.SetData(model);
			return content;
		}

		// ボタンが押された時のID保持用
		// フィルタ検索の場合、大元のモデルにデータを流し込まず、別ボタンを押して大元のモデルにデータを流し込む
		// あくまでキャンセルまでの間のみ一時保存するので、Set用の変数とは分ける
		private int tempID {get; set;}

		private void SetData(SortContentModel model)
		{
			this.model = model;
			txtTitle.text = model.Title;
			// The array index matches the Pairs index, so button i is built from pair i.
			buttons = new FilterButton[model.Pairs.Length];

			// ソートのボタンを生成
			model.Pairs.ForEachWithIncr( (i, pair) =>
			{
				buttons[i] = FilterButton.Create(parent, pair.Item1, pair.Item2, FilterContentModel.ImageType.None);
			});

			// 登録したボタンたちに、ボタンをクリックしたときの処理を登録
			buttons.ForEach( button =>
			{
				button.OnClick.Subscribe(id =>
				{
					Temp(id);	// ボタンごとにらフィルタidを渡している。1つ押したら他はdisenableのためにTemp関数に渡す
				})
				.AddTo(disposable);
			});

			// ポップアップを開いたときの処理
			Temp(model.SelectedID);	// 保存しているIDで、押されていることに変える
		}


		// ボタンクリック時の処理
		public void Temp(int id)
		{
			tempID = id;	// 押したボタンのIDで変更

			// ボタンのon/offで見た目を変更
			buttons.ForEach( btn =>
			{
				// Only buttons whose ID equals id are switched on. An id that matches no button
				// leaves every button off.
				btn.Switch(btn.ID == id);
			});
		}

		public void Set()
		{
			// Setが呼ばれるまでクリックは最終保存されない
			model.SetID(tempID);	// Tempで一時保存したとこを大元のモデルにセットする

			// ボタンのon/offで見た目を変更
			buttons.ForEach( btn =>
			{
				btn.Switch(btn.ID == tempID);
			});
		}

		public void Cancel()
		{
			// 一時保存しているTemp変数をバックアップの変数に差し戻す
			Temp(model.SelectedID);

			// ボタンのon/offで見た目を変更
			buttons.ForEach( btn =>
			{
				btn.Switch(btn.ID == model.SelectedID);
			});
		}

		public void OnDestroy()
		{
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}
}
