using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandardAssets.ImageEffects
{
    // put this script in the Camera

    [ExecuteInEditMode]
    [AddComponentMenu("Image Effects/Displacement/Vortex")]
    public class Vortex : ImageEffectBase
    {
        /// <summary>
        /// Radius, center and angle are read fresh every frame, so inspector edits show
        /// immediately, including in edit mode.
        /// </summary>
        public Vector2 radius  = new Vector2(0.4f, 0.4f);
        public float angle  = 50;
        public Vector2 center = new Vector2(0.5f, 0.5f);
		
        // Called by camera to apply image effect
        void OnRenderImage (RenderTexture source, RenderTexture destination) 
        {
        	// Unity calls this after the camera renders; the finished frame in source is distorted
        	// into destination.
        	ImageEffects.RenderDistortion (material, source, destination, angle, center, radius);
        }
    }
}
