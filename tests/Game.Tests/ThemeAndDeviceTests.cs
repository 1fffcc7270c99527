/*
 * Checks the game's seasonal theme and its handling of slow devices. The theme is set through
 * World.Start, and the device through EngineHost's Android renderer and OS version before a scene
 * loads. Halloween shows up as a camera background colour, a spiderweb under GameManager,
 * Halloween-tagged items in the stashes, the fade tint and the title art. Slow devices get fewer
 * slime bubbles, lower sticker limits, no stamping on the web, and reuse of library face parts.
 * The last tests cover small helpers: the FPS readout, GameHelper.HitTest and FlagsHelper.
 */
using System;
using System.Linq;
using BelreVo;
using SagoNavigation;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ThemeAndDeviceTests
	{
		/// <summary>
		/// The Halloween colour that the camera backgrounds, the title fade tint and the title
		/// gradient are compared against.
		/// </summary>
		static readonly Color32 HalloweenBG = new Color32(45, 64, 81, 255);

		static Transform Scene(string name)
		{
			return GameObject.Find(name).transform;
		}

		static Transform Web
		{
			get { return GameManager.Instance.transform.Find("Spiderweb"); }
		}

		static bool IsHalloweenBG(Camera camera)
		{
			// Converting to Color32 compares byte channels, so small float differences in the
			// camera colour do not matter.
			return ((Color32)camera.backgroundColor).Equals(HalloweenBG);
		}

		// The game starts at the title (which holds the biz controller); the device is set before the scene loads.
		static void StartOnDevice(string scene, string theme, string glRenderer, int osVersion, bool bizController = true)
		{
			World.Start("Title", theme);
			// With the biz controller removed, OS version 15 no longer counts as slow, as the last
			// data row of the slow-device test shows.
			if (!bizController)
				UnityEngine.Object.DestroyImmediate(SagoBiz.Controller.Instance.gameObject);
			EngineHost.AndroidGLRenderer = glRenderer;
			EngineHost.AndroidOSVersion = osVersion;
			EngineHost.LoadScene(scene);
			World.Frames(1);
		}

		[Theory]
		[InlineData("halloween", true)]
		[InlineData("default", false)]
		[InlineData("christmas", false)]
		public void HalloweenDrawSceneDropsTheWebAndTintsTheCamera(string theme, bool halloween)
		{
			World.Start("DrawScene", theme);
			Assert.Equal(halloween, IsHalloweenBG(Scene("DrawScene").Find("Camera").GetComponent<Camera>()));
			if (!halloween)
			{
				// Outside Halloween mode no web is ever created.
				Assert.Null(Web);
				return;
			}
			// The web starts 1000 units above its resting height and has dropped to 320 after 3.5
			// s.
			Assert.Equal(1320, Web.position.y, 1);
			World.Seconds(3.5f);
			Assert.Equal(320, Web.position.y, 1);
			// Only one web is created under GameManager.
			Assert.Single(GameManager.Instance.transform.Cast<Transform>(), t => t.name == "Spiderweb");
			Assert.Empty(World.Errors);
		}

		[Theory]
		[InlineData("halloween", true)]
		[InlineData("default", false)]
		public void HalloweenItemsComeFirstInTheStashesOrAreLeftOut(string theme, bool halloween)
		{
			World.Start("EatScene", theme);
			Assert.Equal(halloween, IsHalloweenBG(Camera.main));
			var food = Scene("EatScene").Find("FoodStash");
			FoodItem first = null;
			// The first item out of the stash is Halloween-tagged in Halloween mode and is never
			// tagged so otherwise.
			Assert.True(World.Until(() => (first = food.GetComponentsInChildren<FoodItem>().FirstOrDefault(i => i.CurrentState != ActivityItem.States.Stashed)) != null));
			Assert.Equal(halloween, first.tag == "Halloween");
			// Four reveals cover each stash's cycle: the Halloween item is among them only in Halloween mode.
			var foodStash = food.GetComponent<FoodItemStash>();
			Assert.Equal(halloween, Enumerable.Range(0, 4).Any(i => foodStash.RevealNextItem().tag == "Halloween"));

			World.Start("AccessoryScene", theme);
			var scene = Scene("AccessoryScene");
			Assert.Equal(halloween, IsHalloweenBG(scene.Find("RenderingCamera").GetComponent<Camera>()));
			AccessoryItem[] shown = null;
			// Two accessories come out at the start, and in Halloween mode both of them are
			// Halloween items.
			Assert.True(World.Until(() => (shown = scene.GetComponentsInChildren<AccessoryItem>().Where(i => i.CurrentState != ActivityItem.States.Stashed).ToArray()).Length == 2));
			Assert.All(shown, i => Assert.Equal(halloween, i.tag == "Halloween"));
			foreach (var name in new[] { "PropStash", "StickerStash" })
			{
				var stash = scene.Find(name).GetComponent<AccessoryItemStash>();
				Assert.Equal(halloween, Enumerable.Range(0, 4).Any(i => stash.RevealNextItem().tag == "Halloween"));
			}
			Assert.Empty(World.Errors);
		}

		[Theory]
		[InlineData("", true)]
		[InlineData("PowerVR SGX 540", false)]
		public void AccessoriesStampOnTheWebExceptOnSlowDevices(string glRenderer, bool stamps)
		{
			// OS 19 with a Halloween web; only the renderer name decides whether the device is
			// slow here.
			StartOnDevice("AccessoryScene", "halloween", glRenderer, 19);
			var scene = Scene("AccessoryScene");
			AccessoryItem sticker = null;
			Assert.True(World.Until(() => (sticker = scene.GetComponentsInChildren<AccessoryItem>().FirstOrDefault(i => i.name.StartsWith("Sticker") && i.CurrentState == ActivityItem.States.Float)) != null));
			// The sticker is dropped on the web, 300 units to the right of the web's origin.
			World.Drag(World.ScreenOf(sticker.transform.position), World.ScreenOf(Web.position + Vector3.right * 300));
			World.Frames(5);
			Assert.Equal(stamps, sticker.CurrentState == ActivityItem.States.Stamped);
			// A stamped sticker is reparented to the web, so it moves with it.
			Assert.Equal(stamps, sticker.transform.parent == Web);
			Assert.Empty(World.Errors);
		}

		[Theory]
		[InlineData("PowerVR SGX 540", 19, true, true)]
		[InlineData("", 15, true, true)]
		[InlineData("", 16, true, false)]
		[InlineData("", 15, false, false)]
		public void SlowDevicesUseFewerBubblesAndStickersAndReuseLibraryParts(string glRenderer, int osVersion, bool bizController, bool slow)
		{
			// Data rows: the PowerVR renderer on OS 19 is slow, OS 15 is slow, OS 16 is not, and
			// OS 15 without the biz controller is not.
			StartOnDevice("DrawScene", "default", glRenderer, osVersion, bizController);
			var monster = GameManager.Instance.Monster;
			// The slime has 10 bubbles on slow devices and 30 otherwise.
			Assert.Equal(slow ? 10 : 30, GameManager.Instance.Slime.transform.Find("SlimeBubbleContainer").Cast<Transform>().Count());
			// The buffer is refilled with the same library part on slow devices, with the next one otherwise.
			var buffered = monster.FacePartsBufferContainer.Find("Mouth").GetComponent<MonsterFacePart>();
			Assert.Equal(slow, buffered.TypeIndex == ((MonsterFacePart)monster.GetPart(Monster.Parts.Mouth)).TypeIndex);

			EngineHost.LoadScene("AccessoryScene");
			World.Frames(1);
			var scene = Scene("AccessoryScene").GetComponent<AccessorySceneManager>();
			// Slow devices halve the sticker limit (50 against 100) and the limit on shaken-off
			// items (6 against 12).
			Assert.Equal(slow ? 50 : 100, World.Private<int>(scene, "MaxStickers"));
			Assert.Equal(slow ? 6 : 12, World.Private<int>(scene, "MaxShookOffItems"));
			Assert.Empty(World.Errors);
		}

		[Theory]
		[InlineData("halloween", true)]
		[InlineData("default", false)]
		public void GoingToTheTitleSwitchesTheArtAndFadeColourAndDropsTheWeb(string theme, bool halloween)
		{
			World.Start("DrawScene", theme);
			Assert.Equal(halloween, Web != null);
			GameManager.Instance.GoToScene(GameManager.TITLE_SCENE, 0);
			FadeTransition fade = null;
			Assert.True(World.Until(() => (fade = UnityEngine.Object.FindObjectOfType<FadeTransition>()) != null));
			var tint = fade.Material.color; // its alpha is the fade's
			// Alpha is forced to 1 so only the colour, not the fade's progress, is compared.
			tint.a = 1;
			// The tint is (220, 235, 195) outside Halloween mode.
			Assert.Equal(halloween ? HalloweenBG : new Color32(220, 235, 195, 255), (Color32)tint);
			Assert.True(World.Until(() => Application.loadedLevelName == "Title"));
			World.Frames(2);
			Assert.Null(Web);
			var art = Scene("Title").Find("TitleArt");
			Assert.Equal(halloween, ((Color32)art.GetComponentInChildren<SagoApp.Gradient>().To).Equals(HalloweenBG));
			// The title animation is swapped as well as the gradient.
			Assert.Equal(halloween ? "HalloweenArt" : "TitleArt", art.GetComponentInChildren<SagoMesh.MeshAnimationSource>().Animation.name);
			Assert.Empty(World.Errors);
		}

		[Fact]
		public void FPSTextShowsTheMeanFrameRateOfEachInterval()
		{
			World.Start("Title");
			var text = Scene("Title").Find("FPS").GetComponent<GUIText>();
			Assert.True(World.Until(() => text.text != null));
			// The first readout follows World.Start's 1/60 s frames.
			Assert.Equal("60.00", text.text);
			// A fresh 0.5 s interval of frames at 4, 8 and 8 fps: their mean, not frames over time (6).
			EngineHost.Step(0.25f);
			EngineHost.Step(0.125f);
			// At 0.375 s the interval is not yet complete, so the text is unchanged.
			Assert.Equal("60.00", text.text);
			EngineHost.Step(0.125f);
			// The 0.5 s interval closes here: (4 + 8 + 8) / 3 = 6.67.
			Assert.Equal((20f / 3).ToString("f2"), text.text);
		}

		[Fact]
		public void HitTestRaysFromTheScreenPointToTheCollider()
		{
			World.Start("Title");
			var box = new GameObject("Box").AddComponent<BoxCollider>();
			box.transform.position = new Vector3(100, 50, 300);
			box.transform.localScale = new Vector3(100, 100, 100);
			Vector2 centre = World.ScreenOf(box.transform.position);
			// The two offsets lie inside and outside the box's projected edge. A null collider is
			// a miss rather than an error.
			Assert.True(GameHelper.HitTest(box, Camera.main, centre + new Vector2(40, -40)));
			Assert.False(GameHelper.HitTest(box, Camera.main, centre + new Vector2(60, 0)));
			Assert.False(GameHelper.HitTest(null, Camera.main, centre));
		}

		/// <summary>
		/// Distinct powers of two, so any combination of these values can be told apart.
		/// </summary>
		enum Bits { A = 1, B = 2, C = 4 }
		enum ByteBits : byte { A = 1 }

		[Fact]
		public void FlagsHelperSetsUnsetsAndTestsAnyBit()
		{
			var flags = Bits.A;
			FlagsHelper.Set(ref flags, Bits.C);
			Assert.Equal(Bits.A | Bits.C, flags);
			Assert.True(FlagsHelper.IsSet(flags, Bits.B | Bits.C));
			Assert.False(FlagsHelper.IsSet(flags, Bits.B));
			FlagsHelper.Unset(ref flags, Bits.A);
			Assert.Equal(Bits.C, flags);
			// Bits is int-backed and works, while a byte-backed enum makes the helper throw
			// InvalidCastException.
			Assert.Throws<InvalidCastException>(() => FlagsHelper.IsSet(ByteBits.A, ByteBits.A));
		}
	}
}
