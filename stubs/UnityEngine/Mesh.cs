// Stand-in for the game engine's mesh and renderer types: geometry data and on/off state only, nothing is drawn.
using System;

namespace UnityEngine {
	public class Mesh : Object {
		Vector3[] m_Vertices = new Vector3[0];
		int[] m_Triangles = new int[0];
		public Mesh() { }
		/// <summary>Both arrays are copied in and out, as the engine does.</summary>
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
		public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); } }
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh;
		[NonSerialized] bool m_OwnMesh;
		/// <summary>This filter's own copy of the shared mesh, made on first use.</summary>
		public Mesh mesh {
			get {
				if (!m_OwnMesh && sharedMesh != null) {
					Mesh copy = new Mesh();
					copy.vertices = sharedMesh.vertices; copy.triangles = sharedMesh.triangles;
					sharedMesh = copy; m_OwnMesh = true;
				}
				return sharedMesh;
			}
			set { sharedMesh = value; m_OwnMesh = true; }
		}
	}

	public class Material : Object {
		public Color color = Color.white;
		public Material() { }
		public Material(Material source) { color = source.color; }
	}

	public class Renderer : Component {
		bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Material sharedMaterial;
		[NonSerialized] bool m_OwnMaterial;
		/// <summary>This renderer's own copy of the shared material (a default one if it has none), made on first use.</summary>
		public Material material {
			get {
				if (!m_OwnMaterial) { sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material(); m_OwnMaterial = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; m_OwnMaterial = true; }
		}
	}

	public class MeshRenderer : Renderer { }
}
