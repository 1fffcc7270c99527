/*
 * Delegates for parameterless creation, either untyped or typed, and for a call on a target with
 * params arguments.
 */
namespace Newtonsoft.Json.Utilities {
	public delegate object D1();
	internal delegate T Creator<T>();
	internal delegate TResult MethodCall<T, TResult>(T target, params object[] args);
}
