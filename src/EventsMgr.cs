using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// Named events: handlers attach to a name and are called when an event of that name is raised.
    /// </summary>
    public class EventsMgr : Util.Singleton<EventsMgr>
    {
        public delegate void CommonEvent(object data);

        private Dictionary<string, CommonEvent> m_events = new Dictionary<string, CommonEvent>();

        public void AttachEvent(string name, CommonEvent handler)
        {
            m_events.TryGetValue(name, out CommonEvent handlers);
            m_events[name] = handlers + handler;
        }

        public void DetachEvent(string name, CommonEvent handler)
        {
            if (m_events.TryGetValue(name, out CommonEvent handlers))
            {
                m_events[name] = handlers - handler;
            }
        }

        public void DispatchEvent(string name, object data = null)
        {
            if (m_events.TryGetValue(name, out CommonEvent handlers) && handlers != null)
            {
                handlers(data);
            }
        }
    }
}
