// Stand-in for Keijiro's Kino Fog image effect (Kino.Fog): a renderer, so a plain holder of the settings the game sets; nothing is drawn.
using UnityEngine;

namespace Kino
{
	public class Fog : MonoBehaviour
	{
		public Shader fogShader;
		public float startDistance = 1f;
		public bool useRadialDistance = false;
		public bool fadeToSkybox = true;
	}
}
