/*
 * Component attached to every registered scene object. It stores the object's id, type and delete
 * callback, and moves its RectTransform with DOTween. Each move starts a tween that is recorded in
 * moveTween. MoveComplete jumps all recorded tweens to their end values and forgets them. On
 * destroy, the tweens are completed first and then onDelete is called, which is how the model
 * drops the object's registry entry.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Jallalio.Adv
{
	public class AdvObject : MonoBehaviour
	{
		public string ObjId
		{
			get { return objId; }
		}

		public AdvCommandDefine.ObjectType ObjType
		{
			get { return objType; }
		}

		public RectTransform UITransform
		{
			get
			{
				if (_uiTransform == null)
				{
					_uiTransform = gameObject.GetComponent<RectTransform>();
				}
				return _uiTransform;
			}
		}

		public static AdvObject Add(GameObject targetGameObject, string id, AdvCommandDefine.ObjectType objType, Action<AdvObject> onDelete)
		{
			// The id, type and callback are assigned on every call, overwriting any earlier
			// values.
			var advObject = targetGameObject.AddOnceComponent<AdvObject>();
			advObject.objId = id;
			advObject.objType = objType;
			advObject.onDelete = onDelete;
			return advObject;
		}

		public void SetObjId(string id)
		{
			objId = id;
		}

		public void SetPosition(float x, float y)
		{
			transform.localPosition = new Vector3(x, y, 0);
		}

		public void SetParent(RectTransform parent)
		{
			transform.SetParent(parent);
		}

		public void MoveX(float x, float time)
		{
			// The target is computed from the position at call time. For example, at x 50,
			// MoveX(30, t) tweens to x 80.
			var tween = UITransform.DOLocalMoveX(UITransform.localPosition.x + x, time);
			moveTween.Add(tween);
		}

		public void MoveX(float x, float time, AdvCommandDefine.MoveType moveType)
		{
			// A move type other than MoveTo or MoveValue starts no tween.
			switch (moveType)
			{
				case AdvCommandDefine.MoveType.MoveTo:
					MoveXTo(x, time);
					break;
				case AdvCommandDefine.MoveType.MoveValue:
					MoveX(x, time);
					break;
			}
		}

		public void MoveY(float y, float time)
		{
			var tween = UITransform.DOLocalMoveY(UITransform.localPosition.y + y, time);
			moveTween.Add(tween);
		}

		public void MoveY(float y, float time, AdvCommandDefine.MoveType moveType)
		{
			switch (moveType)
			{
				case AdvCommandDefine.MoveType.MoveTo:
					MoveYTo(y, time);
					break;
				case AdvCommandDefine.MoveType.MoveValue:
					MoveY(y, time);
					break;
			}
		}

		public void Move(float x, float y, float time)
		{
			var tween = UITransform.DOLocalMove(UITransform.localPosition + new Vector3(x, y), time);
			moveTween.Add(tween);
		}

		public void MoveTo(float x, float y, float time)
		{
			var tween = UITransform.DOLocalMove(new Vector3(x, y), time);
			moveTween.Add(tween);
		}

		public void MoveXTo(float x, float time)
		{
			var tween = UITransform.DOLocalMoveX(x, time);
			moveTween.Add(tween);
		}

		public void MoveYTo(float y, float time)
		{
			var tween = UITransform.DOLocalMoveY(y, time);
			moveTween.Add(tween);
		}

		public void MoveComplete()
		{
			for (int i = 0; i < moveTween.Count; i++)
			{
				// Complete jumps each tween to its end values. The list is then cleared so the
				// same tweens are not completed again.
				moveTween[i].Complete();
			}
			moveTween.Clear();
		}

		public void ForceComplete()
		{
			MoveComplete();
		}

		void OnDestroy()
		{
			// Tweens are finished before onDelete runs, so the callback sees the object at its
			// final positions.
			ForceComplete();
			if (onDelete != null)
			{
				onDelete(this);
			}
		}

		private string objId = string.Empty;
		private AdvCommandDefine.ObjectType objType;
		private List<Tween> moveTween = new List<Tween>();
		private Action<AdvObject> onDelete;

		private RectTransform _uiTransform = null;
	}
}
