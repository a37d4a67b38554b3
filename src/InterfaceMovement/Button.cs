/*
 * Fades the button's alpha to full while its parent ButtonManager focuses it, else to half.
 */
using UnityEngine;
using InControl;


namespace InterfaceMovement
{
	public class Button : MonoBehaviour 
	{
		Renderer cachedRenderer;

		public Button up;
		public Button down;
		public Button left;
		public Button right;

		void Start()
		{
			cachedRenderer = GetComponent<Renderer>();
		}
		
		void Update() 
		{
			var isFocused = transform.parent.GetComponent<ButtonManager>().focusedButton == this;

			var color = cachedRenderer.material.color;
			// At 3 alpha units per second, the 0.5-to-1.0 swing takes about 0.17 s.
			color.a = Mathf.MoveTowards( color.a, isFocused ? 1.0f : 0.5f, Time.deltaTime * 3.0f );
			cachedRenderer.material.color = color;
		}
	}
}
