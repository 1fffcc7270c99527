// Stand-in for the Unity engine: assets by path, from the host's resolver (called once per path, then cached).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		// Null for a missing path. Objects made by the resolver are assets (prefabs), outside the scene.
		public static Object Load(string path)
		{
			Object asset;
			if (!s_Cache.TryGetValue(path, out asset))
			{
				EngineHost.s_ResolverDepth++;
				try
				{
					asset = EngineHost.ResourceResolver != null ? EngineHost.ResourceResolver(path) : null;
				}
				finally
				{
					EngineHost.s_ResolverDepth--;
				}
				s_Cache[path] = asset;
			}
			return asset ? asset : null;
		}

		// A component type gives that component on the prefab's root object.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = Load(path);
			if (asset == null || systemTypeInstance.IsInstanceOfType(asset))
			{
				return asset;
			}
			if (asset is GameObject && typeof(Component).IsAssignableFrom(systemTypeInstance))
			{
				return ((GameObject)asset).GetComponent(systemTypeInstance);
			}
			return asset is Component && systemTypeInstance == typeof(GameObject) ? ((Component)asset).m_GameObject : null;
		}

		// Never null; the asset (possibly null) is there from the next frame on.
		public static ResourceRequest LoadAsync(string path)
		{
			return new ResourceRequest { m_Asset = Load(path) };
		}

		public static void UnloadAsset(Object assetToUnload)
		{
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}
	}
}
