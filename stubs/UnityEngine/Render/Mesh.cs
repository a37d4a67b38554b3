// Stand-in for the Unity engine's Mesh and MeshFilter: a mesh holds the vertices and triangles it is
// given (nothing is drawn); the filter holds one mesh.
namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}
}
