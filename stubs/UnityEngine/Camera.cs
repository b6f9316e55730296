// Stand-in for the game engine's Camera: the main camera lookup and a perspective screen projection.
using System;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float fieldOfView = 60f;

		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main {
			get {
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c.enabled && c.gameObject.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		/// <summary>Pixel position (x, y) and depth along the view axis (z) of a world point.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float tanHalf = (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
			float width = Screen.width, height = Screen.height;
			return new Vector3((p.x / (p.z * tanHalf * (width / height)) * 0.5f + 0.5f) * width,
				(p.y / (p.z * tanHalf) * 0.5f + 0.5f) * height, p.z);
		}
	}
}
