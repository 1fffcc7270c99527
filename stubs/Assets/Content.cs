// Placeholder content: registers the blank prefabs, assets and scenes with the engine stand-in, and holds the
// small builders they share (quads, blank materials, silent clips).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Placeholders
{
	public static class Content
	{
		// Registers every placeholder with the engine stand-in: Resources paths and scenes.
		public static void Register()
		{
			EngineHost.ResourceResolver = path => MonsterContent.Load(path) ?? PersistentContent.Load(path);
			EngineHost.SceneBuilder = SceneContent.Build;
		}

		public static GameObject Node(string name, Transform parent, Vector3 localPosition)
		{
			var go = new GameObject(name);
			if (parent != null)
				go.transform.parent = parent;
			go.transform.localPosition = localPosition;
			return go;
		}

		public static GameObject Node(string name, Transform parent)
		{
			return Node(name, parent, Vector3.zero);
		}

		// A width x height quad centred on the origin, in the XY plane.
		public static Mesh Quad(float width, float height)
		{
			var mesh = new Mesh();
			float w = width / 2, h = height / 2;
			mesh.vertices = new[] { new Vector3(-w, -h, 0), new Vector3(-w, h, 0), new Vector3(w, h, 0), new Vector3(w, -h, 0) };
			mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
			mesh.RecalculateBounds();
			return mesh;
		}

		public static Material Blank()
		{
			return new Material(Shader.Find("Unlit/Color"));
		}

		// Adds a MeshFilter with a quad and a MeshRenderer with a blank material.
		public static GameObject Visual(GameObject go, float width, float height)
		{
			go.AddComponent<MeshFilter>().sharedMesh = Quad(width, height);
			go.AddComponent<MeshRenderer>().sharedMaterial = Blank();
			return go;
		}

		public static AudioClip Silence(float seconds)
		{
			const int frequency = 1000;
			return AudioClip.Create("silence", (int)(seconds * frequency), 1, frequency, false);
		}

		public static List<AudioClip> Silences(int count, float seconds)
		{
			var clips = new List<AudioClip>();
			for (int i = 0; i < count; i++)
				clips.Add(Silence(seconds));
			return clips;
		}
	}
}
