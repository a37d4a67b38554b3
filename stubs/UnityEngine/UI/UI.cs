// Stand-in for Unity's UI (UnityEngine.UI Graphic and Text; UnityEngine.EventSystems' EventSystem): the
// text and colour are held; nothing is drawn.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour { }
}
