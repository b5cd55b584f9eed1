// The stand-in's screen (no Unity counterpart): the active UI objects as text, indented by hierarchy, with their texts, buttons,
// toggles, sliders and input fields (a scrolled list's cells in their order on the screen); and clicking, dragging or typing
// into an object by its path, sent through the EventSystems handlers as an input module sends a touch. A path is the objects'
// names from the root, joined by '/'; among active siblings of the same name the second is written name[2], the third name[3],
// and so on.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public static class TextScreen
	{
		static IEnumerable<GameObject> Roots() { return Engine.SceneObjects().Where(g => g.transform.parent == null && g.activeInHierarchy); }
		static IEnumerable<GameObject> Children(GameObject go)
		{
			var children = go.transform.children.Select(t => t.gameObject).Where(g => g.activeSelf);
			var scroll = go.GetComponentInParent<ScrollRect>();
			if (scroll == null || scroll.content != go.transform) return children;
			return children.OrderBy(g => -g.transform.position.y).ThenBy(g => g.transform.position.x); // top to bottom, left to right
		}

		static IEnumerable<(string label, GameObject go)> Labelled(IEnumerable<GameObject> siblings)
		{
			var seen = new Dictionary<string, int>();
			foreach (var g in siblings)
			{
				seen[g.name] = seen.TryGetValue(g.name, out var n) ? n + 1 : 1;
				yield return (seen[g.name] == 1 ? g.name : g.name + "[" + seen[g.name] + "]", g);
			}
		}

		static string Describe(GameObject go)
		{
			var sb = new StringBuilder();
			foreach (var c in go.components.OfType<Behaviour>().Where(b => b.enabled && !b.destroyed))
				switch (c)
				{
					case InputField f: sb.Append(" [input \"" + f.text + "\"" + (f.IsInteractable() ? "" : " disabled") + "]"); break;
					case Text t when t.text.Length > 0 && go.GetComponentInParent<InputField>() == null: sb.Append(" \"" + t.text.Replace("\n", "\\n") + "\""); break;
					case Button b: sb.Append(b.IsInteractable() ? " [button]" : " [button disabled]"); break;
					case Toggle t: sb.Append(" [toggle " + (t.isOn ? "on" : "off") + (t.IsInteractable() ? "" : " disabled") + "]"); break;
					case Slider s: sb.Append(" [slider " + s.value + "]"); break;
				}
			return sb.ToString();
		}

		static bool Write(StringBuilder sb, string label, GameObject go, int depth)
		{
			var inner = new StringBuilder();
			bool any = false;
			foreach (var (l, g) in Labelled(Children(go))) any |= Write(inner, l, g, depth + 1);
			var own = Describe(go);
			if (!any && own.Length == 0) return false;
			sb.Append(new string(' ', depth * 2)).Append(label).Append(own).Append('\n').Append(inner);
			return true;
		}

		public static string Show()
		{
			var sb = new StringBuilder();
			foreach (var (label, go) in Labelled(Roots())) Write(sb, label, go, 0);
			return sb.ToString();
		}

		public static GameObject Find(string path)
		{
			IEnumerable<GameObject> level = Roots();
			GameObject found = null;
			foreach (var part in path.Trim('/').Split('/'))
			{
				found = Labelled(level).FirstOrDefault(p => p.label == part).go;
				if (found == null) return null;
				level = Children(found);
			}
			return found;
		}

		static bool Blocked(GameObject go)
		{
			for (var t = go.transform; t != null; t = t.parent)
				if (t.GetComponents<CanvasGroup>().Any(g => g.enabled && !g.blocksRaycasts)) return true;
			return false;
		}

		static Vector2 Position(GameObject go) { return RectTransformUtility.WorldToScreenPoint(null, go.transform.position); }
		static List<GameObject> Chain(GameObject go)
		{
			var chain = new List<GameObject>();
			for (var t = go.transform; t != null; t = t.parent) chain.Add(t.gameObject);
			return chain;
		}

		// The touch going down on the target: enter on it and its parents, down on the first that handles it (else the press is
		// its click handler), and the drag handler's potential drag.
		static PointerEventData Down(GameObject target, List<GameObject> chain)
		{
			var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
			data.position = data.pressPosition = Position(target);
			foreach (var g in chain) ExecuteEvents.Execute(g, data, ExecuteEvents.pointerEnterHandler);
			data.pointerPress = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
			data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(target);
			if (data.pointerDrag != null) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
			return data;
		}

		public static bool Click(string path) { return Click(Find(path)); }
		public static bool Click(GameObject target)
		{
			if (target == null || !target.activeInHierarchy || Blocked(target)) return false;
			var click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
			var chain = Chain(target);
			var data = Down(target, chain);
			var press = data.pointerPress;
			ExecuteEvents.Execute(press, data, ExecuteEvents.pointerUpHandler);
			if (press != null && press == click) ExecuteEvents.Execute(press, data, ExecuteEvents.pointerClickHandler);
			data.pointerPress = null;
			foreach (var g in chain) ExecuteEvents.Execute(g, data, ExecuteEvents.pointerExitHandler);
			return press != null;
		}

		// A touch that goes down on one object, moves to the other's position and is released there, as the input module sends
		// it: the drag handler of the first (or its parents) begins and drags by the distance between the two, the press is
		// released, the drop goes to the second object or its parents (unless a CanvasGroup lets the touch through) and the drag
		// ends.
		public static bool Drag(string from, string to) { return Drag(Find(from), Find(to)); }
		public static bool Drag(GameObject from, GameObject to)
		{
			if (from == null || to == null || !from.activeInHierarchy || !to.activeInHierarchy || Blocked(from)) return false;
			var chain = Chain(from);
			var data = Down(from, chain);
			var drag = data.pointerDrag;
			var over = Chain(to);
			data.position = Position(to);
			data.delta = data.position - data.pressPosition;
			foreach (var g in chain.Except(over)) ExecuteEvents.Execute(g, data, ExecuteEvents.pointerExitHandler);
			foreach (var g in over.Except(chain)) ExecuteEvents.Execute(g, data, ExecuteEvents.pointerEnterHandler);
			ExecuteEvents.Execute(drag, data, ExecuteEvents.beginDragHandler);
			if (data.pointerPress != drag) ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
			ExecuteEvents.Execute(drag, data, ExecuteEvents.dragHandler);
			if (data.pointerPress == drag) ExecuteEvents.Execute(drag, data, ExecuteEvents.pointerUpHandler);
			data.pointerPress = null;
			if (drag != null && !Blocked(to)) ExecuteEvents.ExecuteHierarchy(to, data, ExecuteEvents.dropHandler);
			ExecuteEvents.Execute(drag, data, ExecuteEvents.endDragHandler);
			data.pointerDrag = null;
			foreach (var g in over) ExecuteEvents.Execute(g, data, ExecuteEvents.pointerExitHandler);
			return drag != null;
		}

		public static bool Type(string path, string text)
		{
			var target = Find(path);
			var field = target == null ? null : target.GetComponents<InputField>().FirstOrDefault(f => f.isActiveAndEnabled);
			if (field == null || !Click(target) || !field.isFocused) return false;
			field.text = text;
			field.DeactivateInputField();
			return true;
		}
	}
}
