// Placeholder content: blank persistent prefabs (slime, bubbles, food bits, outro slime, spiderweb, item sounds, the
// navigator's fade) with only the children, components and fields the code looks up.
using SagoEngine;
using SagoNavigation;
using UnityEngine;

namespace Placeholders
{
	public static class PersistentContent
	{
		// Slime surfaces (y, z): Back above Middle above Front; the monster anchor is (0,-120,300). Back sits above
		// the hidden (bobbing) head's lower edge, so the head can be grabbed below it and pulled down.
		public static readonly Vector3 BackSurface = new Vector3(0, -20, 420);
		public static readonly Vector3 MiddleSurface = new Vector3(0, -140, 290);
		public static readonly Vector3 FrontSurface = new Vector3(0, -220, 200);
		const float SLIME_DEPTH = 300;
		const int MOUTH_TYPES = 6;

		public static Object Load(string path)
		{
			switch (path)
			{
				case "PersistentAssets/Slime": return Slime();
				case "PersistentAssets/BGSound": return new GameObject("BGSound");
				case "PersistentAssets/Bubble": return SlimeBubble();
				case "PersistentAssets/Sud1": return Sud("Sud1");
				case "PersistentAssets/Sud2": return Sud("Sud2");
				case "PersistentAssets/SubmergedItem": return Content.Visual(new GameObject("SubmergedItem"), 1, 1);
				case "PersistentAssets/Sparkle": return Sounding(new GameObject("Sparkle"), 1);
				case "PersistentAssets/ScaredSlime": return Animated(new GameObject("ScaredSlime"), 76);
				case "PersistentAssets/ScaredSlimeBG": return Animated(new GameObject("ScaredSlimeBG"), 24);
				case "HalloweenAssets/Spiderweb": return Spiderweb();
				case "AudioAssets/Abstract/IntroChime": return Sounding(new GameObject("IntroChime"), 1);
				case "AudioAssets/Abstract/ActivityItemSounds": return ItemSounds();
				case SceneNavigator.DEFAULT_TRANSITION_PATH: return Fade();
			}
			for (int i = 1; i <= MOUTH_TYPES; i++)
			{
				if (path == "PersistentAssets/FoodBits/FoodBitsMouth" + i)
				{
					return FoodBits("FoodBitsMouth" + i);
				}
			}
			return null;
		}

		// Adds a SoundEffect with short silent clips.
		internal static GameObject Sounding(GameObject go, int clips)
		{
			go.AddComponent<SoundEffect>().AudioClips = Content.Silences(clips, 0.5f);
			return go;
		}

		// Adds a MeshAnimator playing once through the given number of identical frames (the object's quad, if any).
		internal static GameObject Animated(GameObject go, int frames)
		{
			var filter = go.GetComponent<MeshFilter>();
			var asset = new MeshAnimationAsset { name = go.name, Frames = new Mesh[frames] };
			for (int i = 0; i < frames; i++)
			{
				asset.Frames[i] = filter != null ? filter.sharedMesh : Content.Quad(1, 1);
			}
			go.AddComponent<MeshAnimator>().Animation = asset;
			return go;
		}

		static GameObject Slime()
		{
			var root = new GameObject("Slime");
			var layers = Content.Node("Layers", root.transform);
			Layer(layers.transform, "Back", BackSurface);
			Layer(layers.transform, "Middle", MiddleSurface);
			Layer(layers.transform, "Front", FrontSurface);
			return root;
		}

		// A layer is a quad hanging below its Surface marker, with pools of splash balls and stretch lines.
		static void Layer(Transform layers, string name, Vector3 surface)
		{
			var layer = Content.Visual(Content.Node(name, layers, surface + SLIME_DEPTH / 2 * Vector3.down), 1100, SLIME_DEPTH);
			Content.Node("Surface", layer.transform, SLIME_DEPTH / 2 * Vector3.up);
			var parts = Content.Node("Parts", layer.transform);
			var balls = Content.Node("Balls", parts.transform);
			var lines = Content.Node("Lines", parts.transform);
			for (int i = 0; i < 8; i++)
			{
				Content.Node("Ball", balls.transform);
				var line = Content.Node("Line", lines.transform);
				foreach (var segmentName in new[] { "SegmentA", "SegmentB" })
				{
					var segment = Content.Node(segmentName, line.transform);
					foreach (var piece in new[] { "CapLeft", "CapRight", "EdgeLower", "EdgeUpper", "Square" })
					{
						Content.Node(piece, segment.transform);
					}
				}
			}
		}

		static GameObject SlimeBubble()
		{
			return Sounding(Animated(Content.Visual(new GameObject("Bubble"), 60, 60), 6), 2);
		}

		static GameObject Sud(string name)
		{
			var go = Content.Visual(new GameObject(name), 20, 20);
			go.AddComponent<Bubble>();
			return go;
		}

		static GameObject FoodBits(string name)
		{
			var root = new GameObject(name);
			Animated(Content.Visual(Content.Node("Inner", root.transform), 40, 20), 6);
			Animated(Content.Visual(Content.Node("Outer", root.transform), 40, 20), 6);
			return root;
		}

		// Dropped in from above by the draw scene (1000 units), so it comes to rest where Halloween.Halloweenify puts it.
		static GameObject Spiderweb()
		{
			var web = Content.Node("Spiderweb", null, new Vector3(0, 1320, 440));
			web.AddComponent<Spiderweb>();
			var collider = Content.Node("MeshCollider", web.transform).AddComponent<MeshCollider>();
			collider.sharedMesh = Content.Quad(1000, 240);
			collider.enabled = false;
			return web;
		}

		// Children in the order of ActivityItemSoundController.States.
		static GameObject ItemSounds()
		{
			var root = new GameObject("ActivityItemSounds");
			root.AddComponent<ActivityItemSoundController>();
			foreach (var name in new[] { "Drop", "Appear", "Pickup", "Sink", "Stamp" })
			{
				Sounding(Content.Node(name, root.transform), 1);
			}
			return root;
		}

		static GameObject Fade()
		{
			var go = new GameObject("FadeTransition");
			go.AddComponent<FadeTransition>();
			go.AddComponent<HalloweenTransitionColor>();
			return go;
		}
	}
}
