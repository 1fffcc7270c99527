/// <summary>
/// Tests, sets and clears bits of an enum value by boxing it to int, so T must be an enum whose
/// underlying type is int; IsSet is true when flags and flag share any bit.
/// </summary>
public static class FlagsHelper
{
	public static bool IsSet<T>(T flags, T flag) where T : struct
	{
		int flagsValue = (int)(object)flags;
		int flagValue = (int)(object)flag;
		return (flagsValue & flagValue) != 0;
	}

	public static void Set<T>(ref T flags, T flag) where T : struct
	{
		int flagsValue = (int)(object)flags;
		int flagValue = (int)(object)flag;
		flags = (T)(object)(flagsValue | flagValue);
	}

	public static void Unset<T>(ref T flags, T flag) where T : struct
	{
		int flagsValue = (int)(object)flags;
		int flagValue = (int)(object)flag;
		flags = (T)(object)(flagsValue & ~flagValue);
	}	
}
