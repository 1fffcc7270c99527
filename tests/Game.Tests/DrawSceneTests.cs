using System.Linq;
using BelreVo;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DrawSceneTests
	{
		static readonly Vector2 Slime = new Vector2(200, 150);
		static readonly Vector2 HiddenHead = new Vector2(512, 349); // the bobbing head's part below the back slime
		static readonly Color Paint = new Color(1, 0, 0, 1);

		static Monster M { get { return GameManager.Instance.Monster; } }
		static Transform Scene { get { return GameObject.Find("DrawScene").transform; } }
		static MonsterPicker Picker { get { return Scene.GetComponent<MonsterPicker>(); } }
		static Transform Surface { get { return Scene.Find("DrawingManager/DrawSurface"); } }
		static Transform DoneButton { get { return Scene.Find("DoneButton"); } }

		// Loads the scene and waits for the camera to drop in.
		static void Arrive()
		{
			World.Start("DrawScene");
			Assert.True(World.Until(() => Camera.main.transform.position.y == 0));
		}

		// Reveals the monster with three slime taps and waits until painting is on.
		static void Reveal()
		{
			Arrive();
			for (int i = 0; i < 3; i++)
			{
				World.Tap(Slime);
				World.Frames(30);
			}
			Assert.True(World.Until(() => Surface.gameObject.activeSelf));
			World.Seconds(2); // the palette shows 1.5 s after the reveal and settles
		}

		static void Hold(Vector2 position, int frames)
		{
			for (int i = 0; i < frames; i++)
				World.Touch(TouchPhase.Stationary, position);
		}

		[Fact]
		public void ThreeSlimeTapsRevealTheMonster()
		{
			Arrive();
			// The neck's tip follows the bobbing head.
			Assert.Equal(M.Head.Transform.position.y, M.Neck.Max.position.y, 1);
			var palette = Scene.Find("DrawingManager/ColorPalette");
			float hidden = palette.position.y;
			for (int i = 1; i <= 3; i++)
			{
				Assert.Null(M.Transform.Find("IntroSlime"));
				World.Frames(30);
				World.Tap(Slime);
				Assert.Equal(i, Picker.TapCount);
			}
			Assert.NotNull(M.Transform.Find("IntroSlime"));
			Assert.Equal(Monster.States.Intro, M.Animator.CurrentState);
			// The Done button waits for the paint and eat assets.
			Assert.True(M.AssetLoader.QueueLength > 0);
			Assert.False(DoneButton.gameObject.activeSelf);
			World.Frames(80);
			Assert.Equal(hidden, palette.position.y);
			World.Frames(15); // past 1.5 s
			Assert.True(palette.position.y > hidden);
			Assert.Empty(World.Errors);
		}

		[Fact]
		public void PullingTheMonsterDownSwapsIt()
		{
			Arrive();
			var first = M;
			World.Drag(HiddenHead, HiddenHead + new Vector2(0, -200));
			Assert.True(World.Until(() => M != first, 600));
			Assert.False(first);
			Assert.Equal(0, Picker.TapCount);
			Assert.Equal(MonsterHead.IdleMotionStates.BobbingInSlime, M.Head.IdleMotionState);
			Assert.Empty(World.Errors);
		}

		[Fact]
		public void PaletteTapSetsTheColourOfTheNextStroke()
		{
			Reveal();
			var ring = Scene.Find("DrawingManager/ColorPalette/ActiveRing");
			var button = Scene.Find("DrawingManager/ColorPalette/Button2");
			World.Tap(World.ScreenOf(button.GetComponent<Renderer>()));
			Assert.Equal((Color32)DrawingManager.Colors[2], DrawingManager.Instance.ActiveColor);
			Assert.Equal(button.position.x, ring.position.x);
			int drawn = Graphics.DrawMeshNowCount;
			World.Drag(new Vector2(100, 600), new Vector2(300, 500));
			Assert.True(Graphics.DrawMeshNowCount > drawn);
			// The stroke's vertices (the unused rest of the pool is transparent black) carry the colour.
			var stroke = Graphics.LastDrawnMesh.colors.Select(c => (Color32)c).Where(c => c.r + c.g + c.b > 0).ToList();
			Assert.NotEmpty(stroke);
			Color32 expected = DrawingManager.Colors[2];
			Assert.All(stroke, c => Assert.Equal((expected.r, expected.g, expected.b), (c.r, c.g, c.b)));
			Assert.Empty(World.Errors);
		}

		[Fact]
		public void ShakingClearsThePaintToTheBaseColour()
		{
			Reveal();
			var rt = Surface.GetComponent<DrawSurface>().DrawRenderTexture;
			// Paint it by hand: the stand-in's DrawMeshNow draws nothing.
			RenderTexture.active = rt;
			GL.Clear(true, true, Paint);
			RenderTexture.active = null;
			World.Shake(2); // below the allowance
			Assert.Equal(Paint, Pixel(rt));
			World.Shake();
			Assert.Equal((Color32)M.BaseColor, (Color32)Pixel(rt));
		}

		[Fact]
		public void PaintSurvivesAnAppPause()
		{
			Reveal();
			var rt = Surface.GetComponent<DrawSurface>().DrawRenderTexture;
			RenderTexture.active = rt;
			GL.Clear(true, true, Paint);
			RenderTexture.active = null;
			EngineHost.ApplicationPause(true);
			// The render texture's contents are lost while paused.
			RenderTexture.active = rt;
			GL.Clear(true, true, Color.clear);
			RenderTexture.active = null;
			var saved = World.Private<Texture2D>(Surface.GetComponent<DrawSurface>(), "mSavedTexture");
			EngineHost.ApplicationPause(false);
			Assert.Equal(Color.clear, Pixel(rt));
			World.Frames(1);
			Assert.Equal(Paint, Pixel(rt));
			Assert.False(saved); // the copy is let go once restored
		}

		static Color Pixel(RenderTexture rt)
		{
			var t = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			RenderTexture.active = rt;
			t.ReadPixels(new Rect(10, 10, 1, 1), 0, 0);
			RenderTexture.active = null;
			return t.GetPixel(0, 0);
		}

		// Eyes, horns and mouths regrow through different attach paths.
		[Theory]
		[InlineData(Monster.Parts.Eye1)]
		[InlineData(Monster.Parts.Horn1)]
		[InlineData(Monster.Parts.Mouth)]
		public void PulledFacePartSnapsAndRegrowsOrSpringsBack(Monster.Parts id)
		{
			Reveal();
			var part = (MonsterFacePart)M.GetPart(id);
			var at = World.ScreenOf(part);
			// Let go early: it springs back to its place.
			World.Drag(at, at + new Vector2(-60, 0), 10);
			Assert.True(World.Until(() => part.DragState == MonsterFacePart.DragStates.SpringingBack, 2));
			Assert.True(World.Until(() => part.DragState == MonsterFacePart.DragStates.None, 300));
			Assert.Same(part, M.GetPart(id));
			Assert.True(part.IsAttached);
			// Pull it far: it snaps off, a new part of the next kind grows back, and the old one sinks.
			var far = at + new Vector2(-350, 0);
			World.Drag(at, far, 20, false);
			Hold(far, 60);
			Assert.Equal(MonsterFacePart.DragStates.Snapped, part.DragState);
			Assert.True(part.IsDetached);
			var regrown = (MonsterFacePart)M.GetPart(id);
			Assert.NotSame(part, regrown);
			Assert.Equal(Monster.States.Regenerate, regrown.CurrentState);
			Assert.True(regrown.IsAttached);
			World.Touch(TouchPhase.Ended, far);
			Assert.True(World.Until(() => !part, 600));
			Assert.Empty(World.Errors);
		}

		[Fact]
		public void DoneCapturesThePaintRevealsTheFaceAndGoesToEat()
		{
			Reveal();
			Assert.True(World.Until(() => DoneButton.gameObject.activeSelf));
			Assert.Equal(0, M.AssetLoader.QueueLength);
			World.Frames(60);
			World.Tap(World.ScreenOf(DoneButton.GetComponent<Renderer>()));
			foreach (var id in new[] { Monster.Parts.Head, Monster.Parts.Neck })
			{
				var part = (MonsterBodyPart)M.GetPart(id);
				Assert.NotNull(part.Texture);
				Assert.Equal(MonsterBodyPart.DisplayMode.Texture, part.Mode);
				Assert.Same(part.Texture, part.Quad.GetComponent<Renderer>().material.mainTexture);
			}
			Assert.False(Surface.gameObject.activeSelf);
			Assert.True(M.FaceRevealer.enabled);
			var eye = M.GetPart(Monster.Parts.Eye1);
			Assert.True(World.Until(() => M.Animator.CurrentState == Monster.States.PaintReveal, 600));
			Assert.False(M.FaceRevealer.enabled);
			// Eye1 was knocked loose and regrown, and every part has settled.
			Assert.NotSame(eye, M.GetPart(Monster.Parts.Eye1));
			Assert.All(M.GetAllFaceParts(), p => Assert.False(p.IsRegenerating || p.DragState == MonsterFacePart.DragStates.SpringingBack));
			Assert.True(World.Until(() => Application.loadedLevelName == "EatScene", 600));
			Assert.Empty(World.Errors);
		}

		[Fact]
		public void SlimeTouchGrowsABubbleThatPops()
		{
			Arrive();
			World.Touch(TouchPhase.Began, Slime);
			Hold(Slime, 5);
			var bubble = Bubbles().Single(b => b.CurrentState == SlimeBubble.States.Grow);
			float size = bubble.transform.localScale.x;
			Hold(Slime, 5);
			Assert.True(bubble.transform.localScale.x > size);
			World.Touch(TouchPhase.Ended, Slime);
			Assert.Equal(SlimeBubble.States.None, bubble.CurrentState);
			Assert.True(World.Until(() => ActiveBubbles() == 0, 600));
			// Held on, a bubble bursts at full size and goes back to the pool; once an idle bubble comes from it,
			// lifting the finger leaves that one alone.
			World.Touch(TouchPhase.Began, Slime);
			var held = Bubbles().Single(b => b.CurrentState == SlimeBubble.States.Grow);
			Assert.True(World.Until(() => held.CurrentState == SlimeBubble.States.Automate, 900));
			World.Touch(TouchPhase.Ended, Slime);
			Assert.Equal(SlimeBubble.States.Automate, held.CurrentState);
			Assert.Empty(World.Errors);
		}

		[Fact]
		public void PickerCountsSlimeTapsAndLiftingRevealsTheMonster()
		{
			Arrive();
			var first = M;
			World.Tap(new Vector2(200, 600)); // above the slime
			Assert.Equal(0, Picker.TapCount);
			// A short pull down springs back: counted, not swapped, not revealed.
			World.Drag(HiddenHead, HiddenHead + new Vector2(0, -40));
			Assert.Equal(1, Picker.TapCount);
			World.Frames(60); // the Move sound's hiccup routes taps elsewhere
			Assert.Same(first, M);
			Assert.Equal(GameManager.Instance.MonsterAnchorPosition, M.Transform.position);
			Assert.Null(M.Transform.Find("IntroSlime"));
			// Lifting it more than 25 above the anchor reveals it on release.
			World.Drag(HiddenHead, HiddenHead + new Vector2(0, 100));
			Assert.True(World.Until(() => M.Transform.Find("IntroSlime") != null, 2));
			Assert.Equal(3, Picker.TapCount);
			Assert.Equal(Monster.States.Intro, M.Animator.CurrentState);
			Assert.Empty(World.Errors);
		}

		[Fact]
		public void PaletteChangesColourOnlyOnAButton()
		{
			Reveal();
			var ring = Scene.Find("DrawingManager/ColorPalette/ActiveRing");
			var buttons = Enumerable.Range(0, 2).Select(i => World.ScreenOf(Scene.Find("DrawingManager/ColorPalette/Button" + i).GetComponent<Renderer>())).ToArray();
			float ringX = ring.position.x;
			// Between two buttons the palette's ray meets no button (not the paint surface behind them), and
			// above the palette it is not cast: the slime gets both.
			foreach (var tap in new[] { (buttons[0] + buttons[1]) / 2, buttons[1] + new Vector2(0, 60) })
			{
				int bubbles = ActiveBubbles();
				World.Tap(tap);
				Assert.True(ActiveBubbles() > bubbles);
			}
			Assert.Equal((Color32)DrawingManager.Colors[0], DrawingManager.Instance.ActiveColor);
			Assert.Equal(ringX, ring.position.x);
		}

		[Fact]
		public void FacePartSnapsOnlyPastTheLigamentLength()
		{
			Reveal();
			var eye = (MonsterFacePart)M.GetPart(Monster.Parts.Eye1);
			var at = World.ScreenOf(eye);
			World.Drag(at, at + new Vector2(-110, 0), 20, false);
			Hold(at + new Vector2(-110, 0), 120);
			Assert.Equal(MonsterFacePart.DragStates.Dragging, eye.DragState);
			Assert.True(eye.IsAttached);
		}

		static int ActiveBubbles()
		{
			return Bubbles().Count(b => b.gameObject.activeSelf);
		}

		static SlimeBubble[] Bubbles()
		{
			return GameManager.Instance.Slime.transform.Find("SlimeBubbleContainer").Cast<Transform>().Select(t => t.GetComponent<SlimeBubble>()).ToArray();
		}
	}
}
