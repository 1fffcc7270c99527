/*
 * An empty internal interface in the converters namespace, declaring no members.
 */
namespace Newtonsoft.Json.Converters
{
	internal interface IXmlNode
	{
	}
}
