// Stand-in for the game engine's API: the UI event system (pointer events and ExecuteEvents).
using System.Linq;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; set; }
		void OnEnable() { if (current == null) current = this; }
		void OnDisable() { if (current == this) current = null; }
	}

	public abstract class AbstractEventData
	{
		public bool used { get; private set; }
		public void Use() { used = true; }
	}
	public class BaseEventData : AbstractEventData
	{
		readonly EventSystem m_EventSystem;
		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
		/// <summary>
		/// A plain stored property in this stub, while in Unity it reads the event system's current
		/// selection and sets it through SetSelectedGameObject.
		/// </summary>
		public GameObject selectedObject { get; set; }
	}
	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
		public GameObject pointerPress { get; set; }
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
		/// <summary>
		/// Data of the wrong type gives null here, so the handler is called with null, while Unity
		/// throws an ArgumentException.
		/// </summary>
		public static T ValidateEventData<T>(BaseEventData data) where T : class { return data as T; }
		public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d)); } }
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d)); } }
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d)); } }

		/// <summary>Calls the function on every enabled component of target that implements T; true if any did.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null) return false;
			var handlers = target.components.Where(c => c is T && !c.destroyed && (!(c is Behaviour) || ((Behaviour)c).isActiveAndEnabled)).ToArray();
			foreach (Component c in handlers)
			{
				try { functor((T)(object)c, eventData); }
				catch (System.Exception ex) { Debug.LogError(c.GetType().Name + " event handler threw " + ex); }
			}
			return handlers.Length > 0;
		}
	}
}
