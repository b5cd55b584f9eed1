namespace Jallalio
{
	public enum SE
	{
		Mute = -2,	// 無し/ミュート(サウンド設定で消している場合はコレ)
		Default = -1,   // 再生対象無し！で初期化している事が明確になるコード向けの初期値

		/// <summary>
		/// Counting restarts at 0 after Default (-1), so Click is 0 and every sound entry is
		/// non-negative.
		/// </summary>
		Click,          // ボタンクリック音
		Cancel,         // キャンセルボタン
		TabChange,      // タブの切り替え
		MenuOpen,       // メニューを開く
		MenuClose,      // メニューを閉じる
		Disabled,       // 選択不可能なボタンをタップ
		PopupOpen,      // ポップアップが開いた時の判定
		Checked,        // 各種タップ時の判定(汎用性の強いSE)「はい」「您か」にも指定ok
		NodeOpen,       // ノード開ける(開く)
	}	
}
