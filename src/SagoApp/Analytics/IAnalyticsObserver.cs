/*
 * An observer with an int priority that receives event names together with their info
 * dictionaries.
 */
using System.Collections.Generic;

namespace SagoApp.Analytics
{
	public interface IAnalyticsObserver
	{
		int Priority { get; }
		void OnTrackEvent (string eventName, Dictionary <string,object> eventInfo);
	}
}
