/*
 * Holds a renderer and an array of textures, with no behaviour of its own.
 */
using UnityEngine;

public class CompassTexture : MonoBehaviour {

	public Renderer rend;
	public Texture[] textures;


}
