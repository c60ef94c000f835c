// Stand-in for Stan's Assets IOS Native (UnionAssets.FLE events, native popups). Native popups are not available on this device.
using System.Collections.Generic;

namespace UnionAssets.FLE
{
    public delegate void DataEventHandlerFunction(CEvent e);

    public class CEvent
    {
        public CEvent(string name, object data, EventDispatcher dispatcher)
        {
            this.name = name;
            this.data = data;
            this.dispatcher = dispatcher;
        }

        public string name { get; private set; }
        public object data { get; private set; }
        public EventDispatcher dispatcher { get; private set; }
    }

    public class EventDispatcher
    {
        private Dictionary<string, List<DataEventHandlerFunction>> listeners = new Dictionary<string, List<DataEventHandlerFunction>>();

        public void addEventListener(string eventName, DataEventHandlerFunction handler)
        {
            List<DataEventHandlerFunction> list;
            if (!listeners.TryGetValue(eventName, out list))
            {
                list = new List<DataEventHandlerFunction>();
                listeners[eventName] = list;
            }
            list.Add(handler);
        }

        public void removeEventListener(string eventName, DataEventHandlerFunction handler)
        {
            List<DataEventHandlerFunction> list;
            if (listeners.TryGetValue(eventName, out list))
                list.Remove(handler);
        }

        public void dispatch(string eventName, object data = null)
        {
            List<DataEventHandlerFunction> list;
            if (!listeners.TryGetValue(eventName, out list))
                return;
            CEvent e = new CEvent(eventName, data, this);
            foreach (DataEventHandlerFunction handler in list.ToArray())
                handler(e);
        }
    }
}

public enum IOSDialogResult
{
    YES,
    NO
}

public class IOSNative
{
    private static IOSNative _instance;

    public static IOSNative instance
    {
        get
        {
            if (_instance == null)
                _instance = new IOSNative();
            return _instance;
        }
    }

    public void Init()
    {
    }
}

// Nothing is shown, so "complete" is never dispatched.
public class MobileNativeMessage : UnionAssets.FLE.EventDispatcher
{
    public MobileNativeMessage(string title, string message, string ok)
    {
    }
}

public class MobileNativeDialog : UnionAssets.FLE.EventDispatcher
{
    /// <summary>
    /// In this stub the constructor shows no dialog, so no YES or NO result is ever dispatched to
    /// listeners; the library's constructor opens a native dialog.
    /// </summary>
    public MobileNativeDialog(string title, string message, string yes, string no)
    {
    }
}

public class IOSRateUsPopUp : UnionAssets.FLE.EventDispatcher
{
}
