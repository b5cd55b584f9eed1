/*
 * Shows onNode when on and offNode when off, and either node may be unset. IsOn starts false, and
 * the parameterless Switch flips it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// オン/オフ表現用コンポーネント
/// 色を変えたり、表示をトグルしたいときに有用
/// </summary>
public class SwitchComponent : MonoBehaviour
{
	public bool IsOn { get; private set; }

	[SerializeField]
	private GameObject onNode;

	[SerializeField]
	private GameObject offNode;

	public void Switch (bool b)
	{
		IsOn = b;

		if (onNode != null) {
			onNode.SetActive (b);
		}

		if (offNode != null) {
			offNode.SetActive (!b);
		}
	}

	public void Switch ()
	{
		Switch (!IsOn);
	}
}
