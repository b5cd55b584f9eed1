// Stands in for UnityEngine.UI's controls: Selectable, Button, Toggle, ToggleGroup, Slider, Scrollbar and InputField.
// They keep their state and raise their events; a click reaches them through the pointer handlers (see TextScreen).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
		public Color pressedColor { get; set; }
		public Color selectedColor { get; set; }
		public Color disabledColor { get; set; }
		public float colorMultiplier { get; set; }
		public float fadeDuration { get; set; }
		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock { normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f), pressedColor = new Color(0.78f, 0.78f, 0.78f),
					selectedColor = new Color(0.96f, 0.96f, 0.96f), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f), colorMultiplier = 1f, fadeDuration = 0.1f };
			}
		}
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }

		bool interactableValue = true;
		public bool interactable { get { return interactableValue; } set { interactableValue = value; } }
		public Transition transition { get; set; } = Transition.ColorTint;
		public Graphic targetGraphic { get; set; }
		public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
		protected bool isPointerDown { get; private set; }
		protected bool isPointerInside { get; private set; }

		public virtual bool IsInteractable()
		{
			if (!interactableValue) return false;
			for (var t = transform; t != null; t = t.parent)
			{
				foreach (var g in t.GetComponents<CanvasGroup>())
				{
					if (!g.enabled) continue;
					if (!g.interactable) return false;
					if (g.ignoreParentGroups) return true;
				}
			}
			return true;
		}
		public virtual void OnPointerDown(PointerEventData eventData) { isPointerDown = true; }
		public virtual void OnPointerUp(PointerEventData eventData) { isPointerDown = false; }
		public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; }
		public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; }
		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }
		public virtual void Select() { EventSystem.current?.SetSelectedGameObject(gameObject); }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		void Press()
		{
			if (!IsActive() || !IsInteractable()) return;
			onClick.Invoke();
		}
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			Press();
		}
		public virtual void OnSubmit(BaseEventData eventData) { Press(); }
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public Graphic graphic { get; set; }
		ToggleGroup groupValue;
		bool on;

		public ToggleGroup group
		{
			get { return groupValue; }
			set
			{
				groupValue?.UnregisterToggle(this);
				groupValue = value;
				if (value != null && IsActive()) { value.RegisterToggle(this); if (on) value.NotifyToggleOn(this); }
			}
		}
		public bool isOn { get { return on; } set { Set(value, true); } }
		public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

		void Set(bool value, bool notify)
		{
			if (on == value) return;
			on = value;
			if (groupValue != null && IsActive() && (on || !groupValue.AnyTogglesOn() && !groupValue.allowSwitchOff))
			{
				on = true;
				groupValue.NotifyToggleOn(this, notify);
			}
			if (graphic != null) graphic.enabled = on;
			if (notify) onValueChanged.Invoke(on);
		}

		protected override void OnEnable() { base.OnEnable(); if (groupValue != null) groupValue.RegisterToggle(this); }
		protected override void OnDisable() { if (groupValue != null) groupValue.UnregisterToggle(this); base.OnDisable(); }

		void InternalToggle()
		{
			if (!IsActive() || !IsInteractable()) return;
			isOn = !isOn;
		}
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			InternalToggle();
		}
		public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
	}

	public class ToggleGroup : UIBehaviour
	{
		readonly List<Toggle> toggles = new List<Toggle>();
		public bool allowSwitchOff { get; set; }

		internal void RegisterToggle(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
		internal void UnregisterToggle(Toggle t) { toggles.Remove(t); }
		public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
		{
			foreach (var t in toggles.ToArray())
				if (t != toggle)
				{
					if (sendCallback) t.isOn = false;
					else t.SetIsOnWithoutNotify(false);
				}
		}
		public bool AnyTogglesOn() { return toggles.Any(t => t.isOn); }
		public IEnumerable<Toggle> ActiveToggles() { return toggles.Where(t => t.isOn); }
		public void SetAllTogglesOff(bool sendCallback = true)
		{
			bool old = allowSwitchOff;
			allowSwitchOff = true;
			foreach (var t in toggles.ToArray())
			{
				if (sendCallback) t.isOn = false;
				else t.SetIsOnWithoutNotify(false);
			}
			allowSwitchOff = old;
		}
	}

	public class Slider : Selectable
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public Direction direction { get; set; }
		public RectTransform fillRect { get; set; }
		public RectTransform handleRect { get; set; }
		float min, max = 1f, current;
		bool whole;

		public float minValue { get { return min; } set { min = value; Set(current, true); } }
		public float maxValue { get { return max; } set { max = value; Set(current, true); } }
		public bool wholeNumbers { get { return whole; } set { whole = value; Set(current, true); } }
		public virtual float value { get { return whole ? Mathf.Round(current) : current; } set { Set(value, true); } }
		public float normalizedValue { get { return Mathf.Approximately(min, max) ? 0f : Mathf.InverseLerp(min, max, value); } set { this.value = Mathf.Lerp(min, max, value); } }
		public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

		protected virtual void Set(float input, bool sendCallback)
		{
			float v = Mathf.Clamp(input, min, max);
			if (whole) v = Mathf.Round(v);
			if (current == v) return;
			current = v;
			if (sendCallback) onValueChanged.Invoke(v);
		}
	}

	public class Scrollbar : Selectable
	{
		public class ScrollEvent : UnityEvent<float> { }
		public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
		float current;
		public float size { get; set; } = 0.2f;
		public float value { get { return current; } set { var v = Mathf.Clamp01(value); if (current == v) return; current = v; onValueChanged.Invoke(v); } }
		public void SetValueWithoutNotify(float input) { current = Mathf.Clamp01(input); }
	}

	public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
		public enum InputType { Standard, AutoCorrect, Password }
		public class OnChangeEvent : UnityEvent<string> { }
		public class SubmitEvent : UnityEvent<string> { }

		string value = "";
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		public Graphic placeholder { get; set; }
		public Text textComponent { get; set; }
		public int characterLimit { get; set; }
		public ContentType contentType { get; set; }
		public LineType lineType { get; set; }
		public InputType inputType { get; set; }
		public bool readOnly { get; set; }
		public bool isFocused { get; private set; }
		public bool multiLine { get { return lineType != LineType.SingleLine; } }

		public string text { get { return value; } set { SetText(value, true); } }
		public void SetTextWithoutNotify(string input) { SetText(input, false); }

		void SetText(string input, bool sendCallback)
		{
			input = input ?? "";
			if (lineType == LineType.SingleLine) input = input.Replace("\n", "").Replace("\r", "");
			if (characterLimit > 0 && input.Length > characterLimit) input = input.Substring(0, characterLimit);
			if (value == input) return;
			value = input;
			if (textComponent != null) textComponent.text = contentType == ContentType.Password || contentType == ContentType.Pin ? new string('*', input.Length) : input;
			if (placeholder != null) placeholder.enabled = input.Length == 0;
			if (sendCallback) onValueChanged.Invoke(value);
		}

		public void ActivateInputField() { if (IsActive() && IsInteractable()) isFocused = true; }
		public void DeactivateInputField()
		{
			if (!isFocused) return;
			isFocused = false;
			onEndEdit.Invoke(value);
		}
		public virtual void OnPointerClick(PointerEventData eventData) { ActivateInputField(); }
		public virtual void OnSubmit(BaseEventData eventData) { ActivateInputField(); }
		protected override void OnDisable() { DeactivateInputField(); base.OnDisable(); }
	}
}
