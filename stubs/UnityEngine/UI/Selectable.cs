// Stands in for UnityEngine.UI's controls: Selectable, Button, Toggle, Slider and InputField. They keep their state and raise
// their events; a click reaches them through the pointer handlers (see TextScreen), and only when they are interactable.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
		public Color pressedColor { get; set; }
		public Color disabledColor { get; set; }
		public float colorMultiplier { get; set; }
		public float fadeDuration { get; set; }
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }

		public bool interactable { get; set; } = true;
		public Transition transition { get; set; } = Transition.ColorTint;
		public Graphic targetGraphic { get; set; }
		public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f),
			pressedColor = new Color(0.78f, 0.78f, 0.78f), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f), colorMultiplier = 1f, fadeDuration = 0.1f };

		public virtual bool IsInteractable()
		{
			if (!interactable) return false;
			// This stub checks every CanvasGroup up to the root, while Unity stops at a group that
			// has ignoreParentGroups set.
			for (var t = transform; t != null; t = t.parent)
				foreach (var g in t.GetComponents<CanvasGroup>())
					if (g.enabled && !g.interactable) return false;
			return true;
		}
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
		public virtual void Select() { }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
			onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		bool on;

		public bool isOn
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				onValueChanged.Invoke(on);
			}
		}
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
			isOn = !isOn;
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		float min, max = 1f, current;

		public float minValue { get { return min; } set { min = value; Set(current); } }
		public float maxValue { get { return max; } set { max = value; Set(current); } }
		public virtual float value { get { return current; } set { Set(value); } }

		void Set(float input)
		{
			float v = Mathf.Clamp(input, min, max);
			if (current == v) return;
			current = v;
			onValueChanged.Invoke(v);
		}
	}

	public class InputField : Selectable, IPointerClickHandler
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
		public class OnChangeEvent : UnityEvent<string> { }
		public class SubmitEvent : UnityEvent<string> { }

		string value = "";
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		Graphic hint;
		Text textShown;
		// The prefab's input field holds two Text children: the placeholder, shown while empty, and the text typed.
		public Graphic placeholder
		{
			get
			{
				// This stub makes the child Text on first read, while Unity only returns whatever
				// graphic was assigned.
				if (hint == null) { hint = Child("Placeholder"); hint.enabled = value.Length == 0; }
				return hint;
			}
			set { hint = value; }
		}
		public Text textComponent
		{
			get
			{
				if (textShown == null) { textShown = Child("Text"); textShown.text = Shown(value); }
				return textShown;
			}
			set { textShown = value; }
		}
		Text Child(string name)
		{
			var go = new GameObject(name);
			go.transform.SetParent(transform, false);
			return go.AddComponent<Text>();
		}
		string Shown(string input) { return contentType == ContentType.Password || contentType == ContentType.Pin ? new string('*', input.Length) : input; }
		public int characterLimit { get; set; }
		public ContentType contentType { get; set; }
		public LineType lineType { get; set; }
		public bool isFocused { get; private set; }

		public string text
		{
			get { return value; }
			set
			{
				var input = value ?? "";
				if (lineType == LineType.SingleLine) input = input.Replace("\n", "").Replace("\r", "");
				if (characterLimit > 0 && input.Length > characterLimit) input = input.Substring(0, characterLimit);
				if (this.value == input) return;
				this.value = input;
				if (textShown != null) textShown.text = Shown(input);
				if (hint != null) hint.enabled = input.Length == 0;
				onValueChanged.Invoke(input);
			}
		}

		/// <summary>
		/// Focus is set at once here, while Unity's ActivateInputField waits until the next update
		/// before isFocused turns true.
		/// </summary>
		public void ActivateInputField() { if (IsActive() && IsInteractable()) isFocused = true; }
		public override void Select() { ActivateInputField(); }
		public void DeactivateInputField()
		{
			if (!isFocused) return;
			isFocused = false;
			onEndEdit.Invoke(value);
		}
		/// <summary>
		/// The pointer button is ignored here, while Unity's InputField only reacts to a left
		/// click.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData) { ActivateInputField(); }
		protected override void OnDisable() { DeactivateInputField(); base.OnDisable(); }
	}
}
