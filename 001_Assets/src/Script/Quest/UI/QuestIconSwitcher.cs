/*
 * Cycles one icon image through a list of effect IDs. SetCollection supplies the list, and Update
 * moves to the next ID each time the switch interval elapses.
 */
using System.Collections.Generic;
using System.Linq;
using Jallalio.UI;
using UnityEngine;

namespace Jallalio.Quest.UI
{
	public class QuestIconSwitcher : MonoBehaviour
	{
		[SerializeField] protected StatusEffectIconImage imgIcon;
		[SerializeField] private StatusEffectIconType iconType;
		[SerializeField] protected float minSwitchTime = 1.0f;
		/// <summary>
		/// Used once the list holds at least maxCount IDs, so with the defaults the icons switch
		/// every 0.5 s instead of every 1 s.
		/// </summary>
		[SerializeField] protected float maxSwitchTime = 0.5f;
		[SerializeField] protected int maxCount = 10;
		
		protected int index;
		protected float timer;
		protected float switchTime;

		private List<int> effects = new List<int>();


		public void SetCollection(List<int> effects)
		{
			// The caller's list is stored by reference, not copied, so later changes to it show up
			// in Update.
			this.effects = effects;
			// An index past the new end restarts at 0; an empty list instead sets the icon id to
			// -1 and resets the timer.
			index = index >= this.effects.Count ? 0 : index;
			
			if (!this.effects.Any())
			{
				Initialize();
				this.effects.Clear();
			}
			else
			{
				imgIcon.id.Value = this.effects[index];
				switchTime = this.effects.Count >= maxCount ? maxSwitchTime : minSwitchTime;
			}
		}

		protected void Initialize()
		{
			imgIcon.id.Value = -1;
			timer = 0.0f;
			index = 0;
		}
		
		private void Start()
		{
			imgIcon.SetIconType(iconType);
		}
		
		private void Update()
		{
			if (!effects.Any())
			{
				return;
			}
			
			var time = TimeEx.deltaTime;
			timer += time;
			
			if (timer < switchTime)
			{
				return;
			}
			
			timer = 0.0f;
			// Wraps to the first ID after the last one.
			index = index >= effects.Count - 1 ? 0 : index + 1;

			imgIcon.id.Value = effects[index];
		}
	}
}
