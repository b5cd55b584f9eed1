/*
 * Shows a released weapon's result. SetView fills the name and sentence text from word templates
 * and sets the square image to the matching square type, and OnClose fires when either the close
 * button or the background is clicked.
 */
using UnityEngine;
using System;
using Jallalio.UI;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.Home.Board
{
	public class BoardResultWeaponView : MonoBehaviour
	{
		[SerializeField]
		BoardSquareImage image = null;

		[SerializeField]
		Text txtName = null;

		[SerializeField]
		Text txtSentence = null;

		[SerializeField]
		ButtonEx btnClose = null;

		[SerializeField]
		ButtonEx btnBackground = null;


		public IObservable<Unit> OnClose
		{
			get
			{
				// Each read builds a new merged stream from both buttons.
				return Observable.Merge(btnClose.onClick.AsObservable(), btnBackground.onClick.AsObservable());
			}
		}

		public void SetView(WeaponType type)
		{
			var str = string.Format(WordManager.GetWord("board_result_weapon_type"), type.GetString());
			txtName.text = str;

			txtSentence.text = string.Format( WordManager.GetWord("board_msg_result_weapon"), str.ToEmerald());

			var sqtype = type.BoardSquareTypeFromWeaponType();
			image.type.Value = (int)sqtype;
		}
	}
}
