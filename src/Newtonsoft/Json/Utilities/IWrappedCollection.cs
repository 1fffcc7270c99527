/*
 * A non-generic list that also exposes the collection object it wraps.
 */
using System.Collections;

namespace Newtonsoft.Json.Utilities
{
	internal interface IWrappedCollection : IList
	{
		object UnderlyingCollection { get; }
	}
}
