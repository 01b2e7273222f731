/*
 * Holds a static event for the application becoming active, with subscribe and unsubscribe guarded
 * by a shared lock. It also declares an abstract picture request for platform dispatchers, and
 * TmpDispatcher hands out a new implementation that ignores such requests.
 */
namespace Platform
{
public abstract class UIEventsDispatcher
{
	
	public delegate void DispatcherEvent();
	public delegate void DispatcherEventWithString(string str);
	
	private static readonly object eventsLocker = new object();
	
	public static event DispatcherEvent applicationDidBecomeActive {
        add
        {
            lock (eventsLocker)
            {
                applicationDidBecomeActiveEvent += value;
            }
        }
        remove
        {
            lock (eventsLocker)
            {
                applicationDidBecomeActiveEvent -= value;
            }
        }
	}
	private static DispatcherEvent applicationDidBecomeActiveEvent;

	public static UIEventsDispatcher TmpDispatcher() {
		return new NullUIEventsDispatcher();
	}
	
	public abstract void GetCassiniPicture(string picPath, int id);

	public static void OnApplicationDidBecomeActiveEvent() {
		// Reading the field once into a local keeps the null check and the call on the same
		// delegate, even if a handler is removed in between.
		DispatcherEvent handler = applicationDidBecomeActiveEvent;
        if (handler != null) {
			handler();
		}
	}
}

class NullUIEventsDispatcher : UIEventsDispatcher {
	public override void GetCassiniPicture(string picPath, int id)
	{
	}
}
}
