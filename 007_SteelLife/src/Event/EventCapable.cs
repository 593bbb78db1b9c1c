/*
 * Gives each object a list of EventHandler callbacks for each event type, which can be added,
 * removed and invoked by type. A list is created with the first listener for a type and dropped
 * when its last listener is removed. RaiseEvent calls every handler in that list in registration
 * order, with the object as sender.
 */
using System;
using System.Collections.Generic;

namespace SteelLife.Event
{
    public class EventCapable
    {
        protected class CustomEvent
        {
            protected List<EventHandler> handlers;

            public CustomEvent()
            {
                handlers = new List<EventHandler>();
            }

            /// <summary>
            /// Changes and returns the same instance, so the += in AddEventListener writes the
            /// existing object back. Adding one handler twice makes it run twice.
            /// </summary>
            public static CustomEvent operator +(CustomEvent c, EventHandler e)
            {
                c.handlers.Add(e);
                return c;
            }

            public static CustomEvent operator -(CustomEvent c, EventHandler e)
            {
                c.handlers.Remove(e);
                return c;
            }

            public int Count
            {
                get { return handlers.Count; }
            }

            public void call(object sender, EventArgs e)
            {
                foreach (EventHandler handler in handlers)
                    handler(sender, e);
            }
        }

        protected Dictionary<EventType, CustomEvent> events;

        public EventCapable()
        {
            events = new Dictionary<EventType, CustomEvent>();
        }

        public void AddEventListener(EventType evtType, EventHandler func)
        {
            CustomEvent e;

            if (!events.TryGetValue(evtType, out e))
                events.Add(evtType, new CustomEvent());

            events[evtType] += func;
        }

        public void RemoveEventListener(EventType evtType, EventHandler func)
        {
            CustomEvent e;
            if (!events.TryGetValue(evtType, out e))
                return;

            // Removes only the first matching registration. The operator changes the stored object
            // in place, so nothing needs writing back to the dictionary.
            e -= func;

            if (e.Count == 0)
                events.Remove(evtType);
        }

        public void RaiseEvent(EventType evtType, EventArgs e)
        {
            CustomEvent evt;

            if (events.TryGetValue(evtType, out evt))
                evt.call(this, e);
        }
    }
}
