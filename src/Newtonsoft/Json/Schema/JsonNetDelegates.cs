/*
 * Declares event-handler delegates for schema validation and for collection-changed, adding-new
 * and property-changing notifications, plus a generic constructor delegate.
 */
using Newtonsoft.Json.Serialization;
using System.ComponentModel;
using Newtonsoft.Json.ObservableSupport;

namespace Newtonsoft.Json.Schema {
	public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);
}

namespace Newtonsoft.Json.Serialization {
	/// <summary>
	/// Returns object rather than T and takes the constructor arguments as a params array.
	/// </summary>
	public delegate object ObjectConstructor<T>(params object[] args);
	
}

namespace Newtonsoft.Json.ObservableSupport {
	public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e);
	public delegate void AddingNewEventHandler(object sender, AddingNewEventArgs e);
	public delegate void PropertyChangingEventHandler(object sender, PropertyChangingEventArgs e);
}
