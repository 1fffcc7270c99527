// Stand-in for the Unity engine: immediate-mode GUI and GUIText keep their data (nothing is drawn).
namespace UnityEngine
{
	public sealed class GUIText : Behaviour
	{
		public string text { get; set; }
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public sealed class GUIStyle
	{
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style) { }
	}
}
