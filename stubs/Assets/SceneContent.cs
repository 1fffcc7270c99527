// Placeholder content: the blank scenes. Each is a root named after the scene with its controller, the children the
// controller finds, and an orthographic main camera; the view is 1024x768 units around (0,0).
using SagoEngine;
using SagoNavigation;
using UnityEngine;

namespace Placeholders
{
	public static class SceneContent
	{
		const float VIEW_HALF_HEIGHT = 384;
		const float STASH_Z = 150; // items float in front of the monster (z 300), away from the mouth's depth
		const float STASH_DROP = 250; // stashed items wait this far below the float line, off screen

		public static bool Build(string sceneName)
		{
			switch (sceneName)
			{
				case "DrawScene": DrawScene(); return true;
				case "EatScene": EatScene(); return true;
				case "BrushScene": BrushScene(); return true;
				case "AccessoryScene": AccessoryScene(); return true;
				case "Title": Title(); return true;
			}
			return false;
		}

		static Transform Root<T>(string name) where T : SceneController
		{
			var root = new GameObject(name);
			root.AddComponent<T>();
			var camera = Content.Node("Camera", root.transform);
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>().orthographicSize = VIEW_HALF_HEIGHT;
			return root.transform;
		}

		// The four activity scenes also carry the slime bubbles.
		static Transform GameScene<T>(string name) where T : SceneController
		{
			var root = Root<T>(name);
			root.gameObject.AddComponent<SlimeBubbleManager>();
			return root;
		}

		static GameObject Node(string name, Transform parent, float x, float y, float z)
		{
			return Content.Node(name, parent, new Vector3(x, y, z));
		}

		static GameObject RenderingCamera(Transform root)
		{
			var go = Content.Node("RenderingCamera", root);
			go.AddComponent<Camera>().orthographicSize = VIEW_HALF_HEIGHT;
			return go;
		}

		static void Button(Transform root, string name, ActivityButton.AlignModes align)
		{
			var go = Content.Visual(Node(name, root, 0, 0, 50), 100, 100);
			go.AddComponent<ActivityButton>().AlignMode = align;
			PersistentContent.Sounding(go, 1);
		}

		static Transform Stash(Transform root, string name, float x)
		{
			return Node(name, root, x, PersistentContent.FrontSurface.y, STASH_Z).transform;
		}

		static GameObject Item(Transform stash, string name)
		{
			return Content.Visual(Node(name, stash, 0, -STASH_DROP, 0), 100, 100);
		}

		static void DrawScene()
		{
			var root = GameScene<DrawSceneController>("DrawScene");
			var drawing = Content.Node("DrawingManager", root);
			drawing.AddComponent<DrawingManager>();

			// The palette sits at the bottom of the view, in front of the monster.
			var palette = Node("ColorPalette", drawing.transform, 0, -320, 50);
			PersistentContent.Sounding(palette, 2).AddComponent<DrawSceneColorPalette>();
			Node("ActiveRing", palette.transform, -200, 0, -1);
			for (int i = 0; i < DrawingManager.Colors.Count; i++)
			{
				Content.Visual(Node("Button" + i, palette.transform, -200 + 100 * i, 0, 0), 80, 80).layer = LayerMask.NameToLayer("ColorUI");
			}

			// A unit quad behind the monster; DrawSurface scales it to the view.
			var surface = Content.Visual(Node("DrawSurface", drawing.transform, 0, 0, 500), 1, 1);
			surface.layer = LayerMask.NameToLayer("DrawSurface");
			surface.AddComponent<MeshCollider>().sharedMesh = surface.GetComponent<MeshFilter>().sharedMesh;
			surface.AddComponent<DrawSurface>();
			Node("DrawSurfaceStencil", drawing.transform, 0, 0, 499);

			var tool = Content.Node("DrawingLineTool", drawing.transform).AddComponent<DrawingLineTool>();
			tool.mShader = Shader.Find("Unlit/VertexColor");
			tool.mColor = DrawingManager.Colors[0];
			tool.mMinWeight = 10;
			tool.mMaxWeight = 30;

			Button(root, "DoneButton", ActivityButton.AlignModes.TopRight);
			RenderingCamera(root).AddComponent<RTCamera>();
		}

		static void EatScene()
		{
			var root = GameScene<EatSceneController>("EatScene");
			var stash = Stash(root, "FoodStash", -300);
			var colors = new[] { new Color32(200, 60, 60, 255), new Color32(90, 170, 60, 255), new Color32(230, 190, 60, 255), new Color32(240, 130, 30, 255) };
			for (int i = 0; i < colors.Length; i++)
			{
				var food = Item(stash, "Food" + (i + 1));
				food.AddComponent<FoodItem>().FoodColor = colors[i];
				if (i == colors.Length - 1)
				{
					food.tag = "Halloween";
				}
			}
		}

		static void BrushScene()
		{
			var root = GameScene<BrushSceneManager>("BrushScene");
			var stash = Stash(root, "BrushStash", 300);
			for (int i = 0; i < 2; i++)
			{
				var brush = Node("Brush" + (i + 1), stash, 0, -STASH_DROP, 0);
				brush.AddComponent<MeshSet>();
				foreach (var element in new[] { "Toothpaste", "HalfPaste", "NoToothpaste", "Back", "ThreeQuarterUp", "ThreeQuarterDown" })
				{
					PersistentContent.Animated(Content.Visual(Content.Node(element, brush.transform), 220, 60), 4).AddComponent<MeshSetElement>();
				}
				brush.AddComponent<BubbleManager>();
				PersistentContent.Sounding(brush, 2);
				// A unit quad scaled up: BubbleManager reads the rectangle from the scale, the scene from the renderer.
				// Head-sized, so a stroke on an eye does not also reach the upper teeth.
				Content.Visual(Content.Node("Bounds", brush.transform), 1, 1).transform.localScale = new Vector3(120, 60, 1);
			}
		}

		static void AccessoryScene()
		{
			var root = GameScene<AccessorySceneManager>("AccessoryScene");
			AccessoryStash(root, "PropStash", "Prop", -300);
			AccessoryStash(root, "StickerStash", "Sticker", 300);
			Content.Node("ActiveAccessories", root);

			var watermark = Content.Node("Watermark", root);
			watermark.SetActive(false);
			RenderingCamera(root).AddComponent<AccessorySceneRenderingCamera>().Watermark = watermark;
			Button(root, "DoneButton", ActivityButton.AlignModes.TopRight);
			Button(root, "PhotoButton", ActivityButton.AlignModes.TopCenter);

			var fade = Content.Visual(Node("FadeOverlay", root, 0, 0, 10), 1, 1);
			fade.GetComponent<MeshRenderer>().enabled = false;
			fade.AddComponent<Fade>();

			// A unit quad that Polaroid.Init scales to the view; it rises from below to the centre.
			var polaroid = PersistentContent.Sounding(Content.Visual(Node("Polaroid", root, 0, -1000, 20), 1, 1), 2);
			var component = polaroid.AddComponent<Polaroid>();
			component.StartingPosition = polaroid.transform.position;
			component.TargetPosition = new Vector3(0, 0, 20);
			Content.Visual(Node("PictureFrame", polaroid.transform, 0, -0.05f, 0.01f), 1.1f, 1.3f);
		}

		static void AccessoryStash(Transform root, string name, string itemName, float x)
		{
			var stash = Stash(root, name, x);
			for (int i = 1; i <= 3; i++)
			{
				var item = Item(stash, itemName + i);
				var contacts = Content.Node("ContactPoints", item.transform);
				for (int k = -1; k <= 1; k++)
				{
					Node("ContactPoint", contacts.transform, 35 * k, 0, 0);
				}
				var accessory = item.AddComponent<AccessoryItem>();
				accessory.DefaultMaterial = item.GetComponent<Renderer>().sharedMaterial;
				accessory.StampedMaterial = Content.Blank();
				if (i == 3)
				{
					item.tag = "Halloween";
				}
			}
		}

		// The title: its controller (a tap plays), the title art with its gradient and animation, the FPS text, and the
		// persistent biz controller (made once).
		static void Title()
		{
			var root = Root<TitleSceneController>("Title");
			var art = Node("TitleArt", root, 0, 0, 100);
			art.AddComponent<HalloweenTitleArt>().HalloweenArt = TitleAnimation("HalloweenArt");
			var gradient = Content.Visual(Node("Gradient", art.transform, 0, 0, 100), 1, 1);
			gradient.transform.localScale = new Vector3(1024, 768, 1);
			gradient.AddComponent<SagoApp.Gradient>();
			var picture = Content.Visual(Content.Node("Art", art.transform), 600, 300);
			picture.AddComponent<SagoMesh.MeshAnimationSource>().m_Animation = TitleAnimation("TitleArt");
			picture.AddComponent<SagoMesh.MeshAnimator>();

			var fps = Node("FPS", root, 0, 0, 10);
			fps.AddComponent<SGFPSText>().mGUIText = fps.AddComponent<GUIText>();

			if (!SagoBiz.Controller.Instance)
			{
				var biz = new GameObject("SagoBiz");
				biz.AddComponent<SagoBiz.Controller>();
				Object.DontDestroyOnLoad(biz);
			}
		}

		static SagoMesh.MeshAnimation TitleAnimation(string name)
		{
			var mesh = Content.Quad(600, 300);
			return new SagoMesh.MeshAnimation { name = name, Frames = new[] { mesh, mesh, mesh } };
		}
	}
}
