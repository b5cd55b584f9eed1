/*
 * Line segment of the wave progress display. Create instantiates it from a prefab under a parent,
 * and SetSprite switches its image between the unachieved and achieved sprites, taken from the
 * atlas by name.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace Jallalio.Quest.UI
{
	public class QuestWaveProgressLineUI : MonoBehaviour
	{
		public enum LineType
		{
			Unachieve,
			Achieve
		}

		[SerializeField] private Image imgLine;
		[SerializeField] private SpriteAtlas atlas;
		
		public static QuestWaveProgressLineUI Create(Transform parent)
		{
			QuestWaveProgressLineUI line = ResourceLoader.Load<QuestWaveProgressLineUI>("Prefabs/UI/Quest/QuestWaveProgressLineUI");
			line = Instantiate(line, parent);
			return line;
		}

		public void SetSprite(LineType lineType)
		{
			switch (lineType)
			{
				case LineType.Unachieve :
					imgLine.sprite = atlas.GetSprite("line_wave_unachieve");
					break;
				case LineType.Achieve :
					imgLine.sprite = atlas.GetSprite("line_wave_achieve");
					break;
			}
		}
	}
}
