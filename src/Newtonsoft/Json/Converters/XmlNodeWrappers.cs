using System;

#if NETFX_CORE || PORTABLE
using ExceptionType = System.Exception;
#else
using ExceptionType = System.ArgumentException;
#endif

namespace Newtonsoft.Json.Converters
{
	internal interface IXmlElement : IXmlNode
	{
		void SetAttributeNode(IXmlNode attribute);
		string GetPrefixOfNamespace(string namespaceURI);
	}

	internal interface IXmlDeclaration : IXmlNode
	{
		string Version { get; }
		string Encoding { get; set; }
		string Standalone { get; set; }
	}
}
