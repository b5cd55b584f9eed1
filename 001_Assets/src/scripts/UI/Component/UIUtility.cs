/*
 * Static helpers for setting UI values: null-tolerant setters for GameObjects and Text, an
 * animated count toward an integer, and a countdown label driven by a timer that the caller must
 * dispose to stop.
 */
using System;
using Jallalio.Master;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
	/// <summary>
    /// UI画面作成処理を行うメソッドをまとめたクラス
    /// 同じUI記載の記法などを減らしスパゲティ化を防ぐ
    /// </summary>
	public class UIUtility
	{
		public static IDisposable lerpDisposable;

		// UGuiとUIElementBase周りのUIを使ったメソッドと
		// UniRx周りのメソッドを処理する。

		public static void SetActiveSafe(GameObject go, bool active)
		{
			if (go != null)
			{
				go.SetActive(active);
			}
		}

		public static void SetTextSafe(Text txt, string str)
		{
			if (txt != null)
			{
				txt.text = str;
			}
		}

		public static void SetTextSafeLerpInt(Text txt, int to, IDisposable disposable, float duration = 0.2f)
		{
			if (disposable != null)
			{
				disposable.Dispose();
			}
			
			if (txt == null)
			{
				return;
			}

			var current = 0;
			// A missing or non-numeric text parses as 0, so the count then animates from 0.
			int.TryParse(txt.text, out current);

			disposable = Observable.Lerp(current, to, duration)
				.Subscribe(val =>
				{
					txt.text = val.ToString();
				}).AddTo(txt);
		}

		// 残り日数のパターンとして使えそうだったのでパターン分けして作成
		public static IDisposable SetTextEndDateRemain(Text txt, DateTime endDate, int pattern = 0)
		{
			var current = TimeEx.NowDateTime();
			var currentOffset = new DateTimeOffset(current, TimeSpan.Zero);
			// Both times are treated as UTC offset zero, so only their difference matters.
			var endDateOffset = new DateTimeOffset(endDate, TimeSpan.Zero);

			var currentSeconds = currentOffset.ToUnixTimeSeconds();
			var endDateSeconds = endDateOffset.ToUnixTimeSeconds();

			// The remaining whole seconds seed the timer, and each value it emits is read as
			// seconds left.
			return TimeEx.CreateTimer((int)(endDateSeconds - currentSeconds))
				.Subscribe(remain => {
					var remainSpan = TimeSpan.FromSeconds(remain);
					var days = remainSpan.Days;
					var hours = remainSpan.Hours;
					var minutes = remainSpan.Minutes;
					var seconds = remainSpan.Seconds;

					switch (pattern)
					{
						case 1:
							// With 93784 seconds left (1 day 2:03:04), both patterns show the day
							// count. With 7384 seconds left, pattern 1 shows 02:03 and the default
							// shows 02:03:04.
							if (days >= 1)
							{
								txt.text = string.Format("あと {0}日", days);
							}
							else
							{
								// 秒表記なしのパターン
								txt.text = string.Format("あと {0}:{1}",
									hours.ToString("D2"),
									minutes.ToString("D2"));
							}
							break;
						default:
							if (days >= 1)
							{
								txt.text = string.Format("あと {0}日", days);
							}
							else
							{
								txt.text = string.Format("あと {0}:{1}:{2}",
									hours.ToString("D2"),
									minutes.ToString("D2"),
									seconds.ToString("D2"));
							}
							break;
					}
				});
		}
	}
}
