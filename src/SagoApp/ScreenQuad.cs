using UnityEngine;

namespace SagoApp
{
	// A unit quad in the XY plane, and its placement over a screen rectangle in front of the main camera.
	internal static class ScreenQuad
	{
		public static Mesh CreateMesh()
		{
			// Vertices 0,1 are the bottom edge and 2,3 the top; 0,2 the left edge and 1,3 the right.
			var mesh = new Mesh();
			mesh.vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) };
			mesh.triangles = new[] { 0, 2, 1, 2, 3, 1 };
			mesh.RecalculateBounds();
			return mesh;
		}

		// Gives the object a quad mesh and a renderer with a material, keeping any it already has.
		public static MeshRenderer Add(GameObject obj)
		{
			var filter = obj.GetComponent<MeshFilter>();
			if (!filter)
				filter = obj.AddComponent<MeshFilter>();
			if (!filter.sharedMesh)
				filter.sharedMesh = CreateMesh();
			var renderer = obj.GetComponent<MeshRenderer>();
			if (!renderer)
				renderer = obj.AddComponent<MeshRenderer>();
			if (!renderer.sharedMaterial)
				renderer.sharedMaterial = new Material(Shader.Find("Sprites/Default"));
			return renderer;
		}

		// Covers the screen rectangle (pixels) at depth in front of the main camera; assumes an unscaled parent.
		public static void Place(Transform transform, float left, float bottom, float right, float top, float depth)
		{
			var camera = Camera.main;
			if (!camera)
				return;
			var bottomLeft = camera.ScreenToWorldPoint(new Vector3(left, bottom, depth));
			var bottomRight = camera.ScreenToWorldPoint(new Vector3(right, bottom, depth));
			var topRight = camera.ScreenToWorldPoint(new Vector3(right, top, depth));
			transform.position = (bottomLeft + topRight) * 0.5f;
			transform.rotation = camera.transform.rotation;
			transform.localScale = new Vector3(Vector3.Distance(bottomLeft, bottomRight), Vector3.Distance(bottomRight, topRight), 1);
		}
	}
}
