/*
 * At Start, fills the required Text with the WordManager word for key. SetText can be called again
 * after key changes, and Reset fills txt in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio
{
	[RequireComponent(typeof(Text))]
    [DisallowMultipleComponent]
	public class WordComponent : MonoBehaviour
	{

		[SerializeField]
		Text txt;
        [SerializeField]
		string key;
		public string m_key{
			get{
				return key;
			}
			set{
				key = value;
			}
		}

		void Start(){
			SetText();
		}

		public void SetText(){
			txt.text = WordManager.GetWord(key);
		}

        void Reset()
        {
            txt = GetComponent<Text>();
        }
	}
}
