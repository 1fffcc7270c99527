/*
 * Declares the option enums that choose how JSON serialization treats constructors, default and
 * null values, formatting, opt-in members, missing members, object creation, references, loops,
 * required members and type names.
 */
using System;

namespace Newtonsoft.Json
{
	public enum ConstructorHandling
	{
		Default,
		AllowNonPublicDefaultConstructor
	}

	[Flags]
	public enum DefaultValueHandling
	{
		Include,
		Ignore,
		Populate,
		/// <summary>
		/// Include is 0, Ignore 1 and Populate 2, so this value, 3, equals Ignore | Populate.
		/// </summary>
		IgnoreAndPopulate
	}

	public enum Formatting
	{
		None,
		Indented
	}

	public enum MemberSerialization
	{
		OptOut,
		OptIn
	}

	public enum MissingMemberHandling
	{
		Ignore,
		Error
	}

	public enum NullValueHandling
	{
		Include,
		Ignore
	}

	public enum ObjectCreationHandling
	{
		Auto,
		Reuse,
		Replace
	}

	[Flags]
	public enum PreserveReferencesHandling
	{
		None = 0,
		Objects = 1,
		Arrays = 2,
		All = 3
	}

	public enum ReferenceLoopHandling
	{
		Error,
		Ignore,
		Serialize
	}

	public enum Required
	{
		Default,
		AllowNull,
		Always
	}

	[Flags]
	public enum TypeNameHandling
	{
		None = 0,
		Objects = 1,
		Arrays = 2,
		Auto = 4,
		/// <summary>
		/// Objects | Arrays is 1 | 2 = 3, so All leaves out Auto, which is 4.
		/// </summary>
		All = Arrays | Objects
	}
}
