// Stand-in for Unity's UnityEngine.UI and UnityEngine.EventSystems: UI components that hold what the game
// sets, and pointer events dispatched to handlers and EventTrigger entries.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		static EventSystem currentSystem;
		public static EventSystem current { get => currentSystem; set => currentSystem = value; }
		void OnEnable() { if (currentSystem == null) currentSystem = this; }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<IPointerDownHandler> pointerDownHandler => (h, e) => h.OnPointerDown((PointerEventData)e);
		public static EventFunction<IPointerUpHandler> pointerUpHandler => (h, e) => h.OnPointerUp((PointerEventData)e);
		public static EventFunction<IPointerEnterHandler> pointerEnterHandler => (h, e) => h.OnPointerEnter((PointerEventData)e);
		public static EventFunction<IPointerExitHandler> pointerExitHandler => (h, e) => h.OnPointerExit((PointerEventData)e);

		/// <summary>Calls the handler on every active, enabled component of the object that implements T.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null || !target.activeInHierarchy) return false;
			bool handled = false;
			foreach (var c in target.GetComponents<T>())
				if (!(c is Behaviour b) || b.enabled) { functor(c, eventData); handled = true; }
			return handled;
		}
	}

	public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4 }

	/// <summary>
	/// Unlike Unity's EventTrigger, this class does not handle clicks, so entries with the default
	/// PointerClick event never fire.
	/// </summary>
	public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (var entry in triggers.ToArray()) if (entry.eventID == id) entry.callback.Invoke(eventData);
		}
		public void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
		public void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
		public void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
		public void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
	}
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
	}

	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class RawImage : MaskableGraphic { public Texture texture; }

	public class Text : MaskableGraphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14;
		public TextAnchor alignment;
	}

	public struct SpriteState { public Sprite pressedSprite; }

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public SpriteState spriteState;
	}

	/// <summary>
	/// Has no onClick event or click handling, unlike Unity's Button.
	/// </summary>
	public class Button : Selectable { }

	public class CanvasScaler : UIBehaviour { public float matchWidthOrHeight; }

	public class Shadow : UIBehaviour { public Color effectColor = new Color(0f, 0f, 0f, 0.5f); }

	public class Outline : Shadow { }
}
