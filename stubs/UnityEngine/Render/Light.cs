// Stand-in for the Unity engine's Light: a component that is switched on and off; nothing is lit.
namespace UnityEngine
{
	public class Light : Behaviour { }
}
