/*
 * A non-generic list that also exposes the list object it wraps.
 */
using System.Collections;

namespace Newtonsoft.Json.Utilities
{
	internal interface IWrappedList : IList
	{
		object UnderlyingList { get; }
	}
}
