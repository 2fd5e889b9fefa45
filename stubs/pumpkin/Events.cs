// Stand-in for the Flash UI library: events, the listener delegate and the dispatcher base.
using System.Collections.Generic;

namespace pumpkin.events
{
	public delegate void EventCallback(CEvent e);

	public class CEvent
	{
		public string type { get; private set; }
		public object currentTarget { get; internal set; }

		public CEvent(string type)
		{
			this.type = type;
		}
	}

	public class MouseEvent : CEvent
	{
		public const string CLICK = "click";
		public const string MOUSE_DOWN = "mouseDown";
		public const string MOUSE_ENTER = "mouseEnter";
		public const string MOUSE_LEAVE = "mouseLeave";

		public MouseEvent(string type) : base(type)
		{
		}
	}

	public class EventDispatcher
	{
		private Dictionary<string, List<EventCallback>> listeners = new Dictionary<string, List<EventCallback>>();

		// As in Flash, a listener added twice for the same type is kept once.
		public void addEventListener(string type, EventCallback listener)
		{
			List<EventCallback> list;
			if (!listeners.TryGetValue(type, out list))
			{
				list = new List<EventCallback>();
				listeners[type] = list;
			}
			if (!list.Contains(listener))
			{
				list.Add(listener);
			}
		}

		// Calls the listeners of the event's type, with currentTarget set to this object.
		public void dispatchEvent(CEvent e)
		{
			e.currentTarget = this;
			List<EventCallback> list;
			if (!listeners.TryGetValue(e.type, out list))
			{
				return;
			}
			foreach (EventCallback listener in list.ToArray())
			{
				listener(e);
			}
		}
	}
}
