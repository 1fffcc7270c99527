/*
 * Declares three types across Newtonsoft.Json namespaces: four date-time serialization modes, a
 * contract for a line number and position with a check for whether that information exists, and a
 * JToken sequence whose object-keyed indexer returns another JToken sequence.
 */
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Utilities;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.ObservableSupport;
using Newtonsoft.Json.Linq;
using Schema = Newtonsoft.Json.Schema;

namespace Newtonsoft.Json.Converters
{
	public enum JsonDateTimeSerializationMode
	{
		Local,
		Utc,
		Unspecified,
		RoundtripKind,
	}
}

namespace Newtonsoft.Json
{
	public interface IJsonLineInfo
	{
		int LineNumber { get; }
		int LinePosition { get; }
		bool HasLineInfo();
	}
}

namespace Newtonsoft.Json.Linq
{
	/// <summary>
	/// 	Represents a collection of <see cref = "JToken" />.
	/// </summary>
	public interface IJEnumerable<T> : System.Collections.Generic.IEnumerable<T>, System.Collections.IEnumerable where T : JToken
	{
		IJEnumerable<JToken> this[object key] { get; }
	}
}
