// Stand-in for the Unity engine's navigation components (UnityEngine.AI): no navmesh is baked; they are
// components switched on and off, the obstacle holding whether it carves.
namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour { }

	public class NavMeshObstacle : Behaviour
	{
		public bool carving;
	}
}
