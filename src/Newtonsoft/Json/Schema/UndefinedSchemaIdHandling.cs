/*
 * Three choices for an undefined schema id: none, the type name or the assembly-qualified name.
 */
namespace Newtonsoft.Json.Schema {
	public enum UndefinedSchemaIdHandling {
		None,
		UseTypeName,
		UseAssemblyQualifiedName,
	}
}
