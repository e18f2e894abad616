// Stand-in for Unity's UI (UnityEngine.UI), events and event system: state holders; a button's onClick calls its listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events {

	public delegate void UnityAction();

	// Runtime listeners, and persistent ones (set in the editor: target, method, argument) that Instantiate carries over.
	public class UnityEvent {
		List<UnityAction> calls = new List<UnityAction>();
		List<(Object target, string method, object arg)> persistent = new List<(Object, string, object)>();

		public void AddListener(UnityAction call) { calls.Add(call); }
		public void AddPersistentListener(Object target, string method, object arg) { persistent.Add((target, method, arg)); }

		public void Invoke() {
			foreach ((Object target, string method, object arg) p in persistent.ToArray()) {
				MethodInfo m = Engine.FindMethod(p.target.GetType(), p.method);
				m.Invoke(p.target, m.GetParameters().Length == 0 ? null : new object[] { p.arg });
			}
			foreach (UnityAction call in calls.ToArray()) call();
		}

		internal UnityEvent Copy(Dictionary<Object, Object> map) {
			UnityEvent e = new UnityEvent();
			foreach ((Object target, string method, object arg) p in persistent) e.persistent.Add((map.TryGetValue(p.target, out Object t) ? t : p.target, p.method, p.arg));
			return e;
		}
	}
}

namespace UnityEngine.UI {
	using UnityEngine.Events;

	public class Graphic : Behaviour {
		public Color color = Color.white;
	}

	public class Image : Graphic {
		public Sprite sprite;
		/// <summary>
		/// A plain field with no clamping, whereas Unity's Image.fillAmount setter clamps the value
		/// to 0..1.
		/// </summary>
		public float fillAmount = 1f;
	}

	public class RawImage : Graphic {
		public Texture texture;
	}

	public class Text : Graphic {
		public string text = string.Empty;
	}

	public class Selectable : Behaviour {
		public bool interactable = true;
	}

	public struct SpriteState {
		public Sprite highlightedSprite, pressedSprite, disabledSprite;
	}

	public class Button : Selectable {
		public UnityEvent onClick = new UnityEvent();
		public SpriteState spriteState;
	}

	public class Toggle : Selectable {
		/// <summary>
		/// A plain field, so setting it raises nothing, whereas Unity's isOn setter invokes
		/// onValueChanged with the new value.
		/// </summary>
		public bool isOn;
		public UnityEvent onValueChanged = new UnityEvent();
	}

	public class Canvas : Behaviour {}

	public class CanvasGroup : Behaviour {
		public float alpha = 1f;
	}

	public class CanvasScaler : Behaviour {
		public Vector2 referenceResolution = new Vector2(800, 600);
	}

	public class LayoutElement : Behaviour {
		public float minHeight, preferredHeight;
	}
}

namespace UnityEngine.EventSystems {

	// Nothing is drawn, so the host says when the pointer is over the UI (never, unless it sets it).
	public class EventSystem : Behaviour {
		public static EventSystem current { get { return Object.FindObjectsOfType<EventSystem>().FirstOrDefault(); } }
		public bool pointerOverUI;
		public bool IsPointerOverGameObject() { return pointerOverUI; }
		public bool IsPointerOverGameObject(int pointerId) { return pointerOverUI; }
	}
}
