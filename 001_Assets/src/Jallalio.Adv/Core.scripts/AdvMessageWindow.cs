/*
 * Types a message out one step at a time, where a step is one character or one whole tag. Update
 * adds messageSpeed × deltaTime to messageTime, and each whole unit triggers UpdateViewText.
 * NextStr advances the text and appends the closing tags still pending for auto-close tags, so the
 * partial string stays well formed. UpdateString strips custom tags for display. The ruby
 * component is then re-laid out, and ruby and spd tags are applied. SetMessage resets all
 * per-message state, and Skip or ForceFinish show the whole text at once.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Adv
{
	public class AdvMessageWindow : MonoBehaviour
	{
		private const float DEFAULT_MESSAGE_SPEED = 100.0f;

		/// <summary>
		/// An empty message counts as finished straight away, so Update does nothing for it.
		/// </summary>
		public bool IsFinished
		{
			get { return showCharCount >= messageStr.Length; }
		}

		void Awake()
		{
			rubyText = messageText.GetComponent<AdvMessageRuby>();
			// The ruby component is looked up before SetMessage. The -1 speed falls back to
			// DEFAULT_MESSAGE_SPEED.
			SetMessage(string.Empty, -1, true, null);
		}

		public void Init()
		{
			SetMessage(string.Empty, 1, true, null);
		}

		/// <summary>
		/// Returns false without changing anything when the current message was set with canSkip
		/// false. The skip path does not invoke onFinished, because Update returns early once
		/// IsFinished is true.
		/// </summary>
		public bool Skip()
		{
			if (!canMessageSkip)
			{
				return false;
			}
			ForceFinish();
			return true;
		}

		public void ForceFinish()
		{
			// Both end-tag builders are cleared because the full message already contains its own
			// closing tags.
			messageShowStr = messageStr;
			showCharCount = messageStr.Length;
			tagEndStr = new System.Text.StringBuilder();
			unityTagEndStr = new System.Text.StringBuilder();
			UpdateViewText();
		}

		public void SetViewActive(bool isActive)
		{
			view.SetActive(isActive);
		}

		// メッセージを設定します
		public void SetMessage(string msg, int defaultMsgSpd, bool canSkip, Action<AdvMessageWindow> onFinished = null)
		{
			messageText.text = string.Empty;
			canMessageSkip = canSkip;
			messageStr = msg;
			messageTime = 0;
			messageShowStr = string.Empty;
			showCharCount = 0;
			// Speeds below 1, such as 0 or -1, use DEFAULT_MESSAGE_SPEED (100 characters per
			// second).
			defaultMessageSpeed = defaultMsgSpd >= 1 ? defaultMsgSpd : DEFAULT_MESSAGE_SPEED;
			messageSpeed = defaultMessageSpeed;
			tagEndStr = new StringBuilder();
			unityTagEndStr = new StringBuilder();
			this.onFinished = onFinished;
		}

		/// <summary>
		/// 次の文字を取得し、表示文字数を進めます
		/// </summary>
		/// <returns>次の文字</returns>
		private int NextChar()
		{
			if (messageStr.Length <= showCharCount)
			{
				return -1;
			}
			return messageStr[showCharCount++];
		}

		/// <summary>
		/// 次に表示される文字を取得します。表示文字数は進みません
		/// </summary>
		/// <returns>次の文字</returns>
		private int PeekChar()
		{
			if (messageStr.Length <= showCharCount)
			{
				return -1;
			}
			return messageStr[showCharCount];
		}

		/// <summary>
		/// メッセージ文字列を取得します
		/// 
		/// 次の1文字を表示文字列に追加します。タグの場合はタグ全体を追加します
		/// 開始タグはUnityのタグであれば終了タグを記録し、自動で閉じるタグであれば表示用の終了タグを追加します
		/// 終了タグは記録済みの対応する終了タグを削除します
		/// </summary>
		/// <returns>表示すべきメッセージ文字列</returns>
		private string NextStr()
		{
			int nextChar = PeekChar();
			if (nextChar == -1)
			{
				// At the end of the message, the shown text is returned with any still-open
				// auto-close tags appended.
				return messageShowStr + tagEndStr;
			}
			var str = new StringBuilder(messageShowStr);
			switch ((char)nextChar)
			{
				// タグの場合の処理
				case '<':
					StringBuilder strTagBuilder = new StringBuilder();
					// タグ構成処理
					strTagBuilder.Append((char)NextChar());
					var tagKey = new System.Text.StringBuilder();
					// タグの終わりまでループ
					bool tagNameCreate = true;
					// Reads up to '>' or the end of the message. Spaces are dropped, and tagKey
					// keeps only the characters before '=' other than '/'. For example, "<spd=20>"
					// gives the key "spd" and "</ruby>" gives "ruby".
					while (true)
					{
						int nextChar2 = NextChar();
						if (nextChar2 == -1 || nextChar2 == '>')
						{
							break;
						}
						if (nextChar2 == ' ')
						{
							continue;
						}
						if (nextChar2 == '=')
						{
							tagNameCreate = false;
						}
						if (tagNameCreate && nextChar2 != '/')
						{
							tagKey.Append((char)nextChar2);
						}
						strTagBuilder.Append((char)nextChar2);
					}
					// タグを閉じる
					strTagBuilder.Append(">");

					string tagName = tagKey.ToString();
					// 開始タグの処理
					if (strTagBuilder[1] != '/')
					{
						// Unityのタグの終了タグを記録する
						if (!AdvStringTag.IsCustomTag(tagName))
						{
							// Inserting at the front keeps the closers in reverse nesting order.
							// For example, opening b and then i gives "</i></b>".
							unityTagEndStr.Insert(0, "</" + tagName + ">");
						}
						// 自動で閉じるタグの処理を追加
						if (AdvStringTag.IsAutoCloseTag(tagName))
						{
							tagEndStr.Insert(0, "</" + tagName + ">");
						}
					}
					else
					{
						// 記録済みの終了タグが存在する場合削除する
						string deleteTag = "</" + tagName + ">";
						// Only the first matching recorded closer is removed from each builder.
						int idx = tagEndStr.ToString().IndexOf(deleteTag);
						if (idx != -1)
						{
							tagEndStr.Remove(idx, deleteTag.Length);
						}
						idx = unityTagEndStr.ToString().IndexOf(deleteTag);
						if (idx != -1)
						{
							unityTagEndStr.Remove(idx, deleteTag.Length);
						}
					}
					str.Append(strTagBuilder);
					break;
				default: // 文字列処理
					str.Append((char)NextChar());
					break;
			}
			// messageShowStr is stored without tagEndStr, so the pending closers are appended
			// fresh each step and never duplicated.
			messageShowStr = str.ToString();
			return messageShowStr + tagEndStr;
		}

		private string UpdateString()
		{
			var str = NextStr();
			var viewStr = new StringBuilder(str);
			// Tag positions are read from the string before custom tags are removed from the copy
			// that is displayed.
			stringTagInfo = AdvStringTag.GetTagInfo(str);
			AdvStringTag.RemoveCustomTag(viewStr);
			return viewStr.ToString();
		}

		private void UpdateCustomTag()
		{
			string msg = messageText.text;
			for (int i = 0; i < msg.Length; i++)
			{
				var infos = stringTagInfo.GetTagInfos(i);
				if (infos == null)
				{
					continue;
				}
				for (int j = 0; j < infos.Length; j++)
				{
					var info = infos[j];
					if (info.IsNonCloseTag)
					{
						continue;
					}
					switch (info.Name)
					{
						case "ruby":
							// ルビを描画する
							if (rubyText == null)
							{
								break;
							}
							// 開始、終了インデックスを検索する
							if (stringTagInfo.HasTag(i - 1, "ruby"))
							{
								break;
							}
							// Only the first index of a ruby run reaches this point. colSize
							// counts the consecutive indices that carry the tag. For example,
							// indices 3 to 5 tagged give CreateRubyText(3, 3, value).
							int colSize = 1;
							for (int k = i + 1; k < msg.Length; k++)
							{
								if (!stringTagInfo.HasTag(k, "ruby"))
								{
									break;
								}
								colSize++;
							}
							rubyText.CreateRubyText(i, colSize, info.Value);
							break;
						case "spd":
							// 数字によるメッセージ速度更新タグ
							// 表示中の末尾の文字に達するまで実行しない
							if (i < (msg.Length - unityTagEndStr.Length - 1))
							{
								break;
							}
							int spd = 0;
							if (int.TryParse(info.Value, out spd))
							{
								// 文字列の速度を更新
								messageSpeed = spd;
								messageTime = 0;
							}
							break;
					}
				}
			}
		}

		/// <summary>
		/// メッセージを更新します
		/// </summary>
		private void UpdateViewText()
		{
			messageText.text = UpdateString();
			if (rubyText != null)
			{
				rubyText.Init();
			}
			// The speed is reset to the default every step, so an spd value holds only while its
			// tag is found at the visible end.
			messageSpeed = defaultMessageSpeed;
			UpdateCustomTag();
		}

		// Update is called once per frame
		void Update()
		{
			if (IsFinished)
			{
				return;
			}
			// With speed 100 and a deltaTime of 0.016, messageTime gains 1.6, one step runs and
			// 0.6 carries over. At most one step runs per frame.
			messageTime += messageSpeed * Time.deltaTime;
			if (messageTime >= 1.0f)
			{
				messageTime -= 1.0f;
				UpdateViewText();
				if (IsFinished && onFinished != null)
				{
					onFinished(this);
				}
			}
		}

		[SerializeField] private Text messageText;
		[SerializeField] private GameObject view;
		private AdvMessageRuby rubyText;
		private float messageSpeed = DEFAULT_MESSAGE_SPEED;
		private float messageTime;
		private string messageStr = string.Empty;
		private int showCharCount = 0;
		private string messageShowStr = string.Empty;
		private bool canMessageSkip = true;
		private float defaultMessageSpeed;

		/// <summary>
		/// tagEndStr holds the closers that are appended to the displayed text. unityTagEndStr
		/// holds closers for non-custom tags and is read only for its length in the spd check.
		/// </summary>
		private StringBuilder tagEndStr;
		private StringBuilder unityTagEndStr;

		private Action<AdvMessageWindow> onFinished;

		private AdvStringTag.StringTagInfo stringTagInfo;
	}
}
