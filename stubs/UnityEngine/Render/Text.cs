// Stand-in for the Unity engine's text and immediate-mode GUI (TextMesh, GUIText, GUISkin, GUI): they
// hold the text, colour and size they are given; nothing is drawn.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public float characterSize = 1f;
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	public class GUISkin : ScriptableObject { }

	public static class GUI
	{
		public static GUISkin skin;
		public static void Label(Rect position, string text) { }
	}
}
