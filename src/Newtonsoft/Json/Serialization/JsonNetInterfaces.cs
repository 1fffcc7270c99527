/*
 * Declares contracts for resolving a JsonContract from a Type, getting and setting a value on a
 * target object, exposing a metadata class type, and raising collection-changed and
 * property-changing events.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Newtonsoft.Json.Serialization
{
	public interface IContractResolver
	{
		JsonContract ResolveContract(Type type);
	}

	public interface IValueProvider
	{
		void SetValue(object target, object value);
		object GetValue(object target);
	}
}

namespace Newtonsoft.Json.Serialization
{
	internal interface IMetadataTypeAttribute
	{
		Type MetadataClassType { get; }
	}
}


namespace Newtonsoft.Json.ObservableSupport
{
	public interface INotifyCollectionChanged {
		event NotifyCollectionChangedEventHandler CollectionChanged;
	}

	public interface INotifyPropertyChanging {
		event PropertyChangingEventHandler PropertyChanging;
	}
}
