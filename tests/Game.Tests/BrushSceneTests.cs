/*
 * Drives the tooth-brushing scene with simulated touches and checks the brush, the teeth shades,
 * the eyes, the head and the move to the next scene. A test usually takes the brush with Grab,
 * which begins a touch and glides it in short moves. It then calls Scrub to stroke back and forth
 * around a point once a frame, and Release to end the touch. The touch stays down between these
 * calls, so they must come in that order. Teeth whiten through DarkBeige, Beige, LightBeige and
 * White as counted stroke time adds up, and several tests read each row's target shade to see
 * which one was brushed.
 */
using System;
using System.Linq;
using BelreVo;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BrushSceneTests : MonsterSceneTests
	{
		/// <summary>
		/// Read afresh on each use rather than cached, as brushes come and go during a test.
		/// </summary>
		static ToothBrush[] Brushes { get { return GameObject.Find("BrushScene").transform.Find("BrushStash").GetComponentsInChildren<ToothBrush>(); } }

		static ToothBrush FloatingBrush()
		{
			return World.Floating(() => Brushes);
		}

		// Picks up the floating brush and glides it to a point in strokes too short to brush, then lets it settle there.
		static ToothBrush Grab(Vector3 world)
		{
			var brush = FloatingBrush();
			// The touch begins on the brush's own screen position and is not ended here, so the
			// brush stays held.
			World.Touch(TouchPhase.Began, World.ScreenOf(brush.transform.position));
			Glide(brush, world);
			Assert.Equal(ActivityItem.States.Drag, brush.CurrentState);
			return brush;
		}

		static void Glide(ToothBrush brush, Vector3 world)
		{
			Vector2 from = World.ScreenOf(brush.transform.position), to = World.ScreenOf(world);
			// The ceiling of distance over 10 keeps every move at 10 pixels or less, below the
			// 20-pixel stroke that counts as brushing; e.g. 95 pixels gives 10 moves of 9.5.
			int steps = Mathf.CeilToInt(Vector2.Distance(from, to) / 10);
			for (int i = 1; i <= steps; i++)
				World.Touch(TouchPhase.Moved, from + (to - from) * ((float)i / steps));
			// Forty moves onto the same point travel 0 pixels each, so the settling earns no
			// brushing time.
			for (int i = 0; i < 40; i++)
				World.Touch(TouchPhase.Moved, to);
		}

		// Strokes of 2*half pixels a frame around a world point, side to side unless up and down.
		static void Scrub(Vector3 world, float half, int frames, Action<int> eachFrame = null, bool vertical = false)
		{
			var at = World.ScreenOf(world);
			var stroke = vertical ? Vector2.up * half : Vector2.right * half;
			for (int i = 0; i < frames; i++)
			{
				// Frame 0 goes to +half, and each later frame jumps to the other side, 2 × half
				// pixels; the first move, from the point itself, is only half long.
				World.Touch(TouchPhase.Moved, at + stroke * (i % 2 == 0 ? 1 : -1));
				if (eachFrame != null)
					eachFrame(i);
			}
		}

		static void Release(ToothBrush brush)
		{
			World.Touch(TouchPhase.Ended, World.ScreenOf(brush.transform.position));
			// One frame lets the game handle the release before the test looks at the brush.
			World.Frames(1);
		}

		[Fact]
		public void BrushingTheTeethSpraysSudsShakesTheHeadAndWhitensThem()
		{
			World.Start("BrushScene");
			var brush = Grab(Mouth.transform.position);
			Assert.Equal(ToothBrush.BrushOrientation.BackFacing, brush.CurrentOrientation);
			var bubbles = Monster.transform.Find("BubbleContainer");
			var headX = new float[50];
			int most = 0;
			// 50 frames of 50-pixel strokes at the mouth, sampling the head's x and the most suds
			// shown at once in each frame.
			Scrub(Mouth.transform.position, 25, 50, i =>
			{
				headX[i] = Monster.Head.transform.position.x;
				most = Math.Max(most, bubbles.Cast<Transform>().Count(b => b.gameObject.activeSelf));
			});
			Assert.True(most > 0);
			// The suds fly off with the stroke and slow down.
			var suds = bubbles.Cast<Transform>().Where(b => b.gameObject.activeSelf).ToDictionary(b => b, b => b.position);
			World.Frames(1);
			// Distance each bubble covered in the first frame after the strokes stop.
			var moved = suds.Keys.ToDictionary(b => b, b => Vector3.Distance(suds[b], b.position));
			World.Frames(1);
			// The distance after two frames, less the first frame's, estimates the second frame's
			// travel; it must be smaller for some bubble that moved more than 1 unit, which shows
			// the suds slowing.
			Assert.Contains(suds.Keys, b => moved[b] > 1 && Vector3.Distance(suds[b], b.position) - moved[b] < moved[b]);
			// The head swings more than 20 units across the scrub.
			Assert.True(headX.Max() - headX.Min() > 20);
			Assert.Equal(ToothBrush.BrushOrientation.ThreeQuarterUp, brush.CurrentOrientation);
			// 50 frames are past the 40 counted frames of the first step, so both rows have
			// reached Beige.
			Assert.Equal(MonsterTeeth.ColorState.Beige, Mouth.TeethUpper.TargetColorState);
			Assert.Equal(MonsterTeeth.ColorState.Beige, Mouth.TeethLower.TargetColorState);
			Assert.True(Mouth.TeethUpper.ActiveColor.r > MonsterTeeth.Colors[3].r);
			// The suds shrink away once the strokes stop.
			Release(brush);
			Assert.True(World.Until(() => bubbles.Cast<Transform>().All(b => !b.gameObject.activeSelf), 140));
			Assert.Empty(World.Errors);
		}

		[Fact]
		public void BrushingAnEyeMakesTheEyesReact()
		{
			World.Start("BrushScene");
			var eye = Monster.GetAllEyes()[0];
			var brush = Grab(eye.Bounds.center);
			// Ten frames of 30-pixel strokes at the first eye.
			Scrub(eye.Bounds.center, 15, 10);
			Assert.All(Monster.GetAllEyes(), e => Assert.Equal(Monster.States.BrushingMouthOpening, e.CurrentState));
			// Brushing the eye earns the teeth nothing, so the upper row keeps DarkBeige.
			Assert.Equal(MonsterTeeth.ColorState.DarkBeige, Mouth.TeethUpper.TargetColorState);
			// More than 30 strokes away from the eyes send them back toward idle.
			Glide(brush, Mouth.transform.position);
			Scrub(Mouth.transform.position, 15, 32);
			Assert.All(Monster.GetAllEyes(), e => Assert.Equal(Monster.States.BrushingToIdle, e.CurrentState));
			Assert.Empty(World.Errors);
		}

		[Fact]
		public void TheMonsterLeansAwayFromTheBrush()
		{
			World.Start("BrushScene");
			var brush = FloatingBrush();
			// Thirty frames pass before the lean is measured.
			World.Frames(30);
			Assert.Equal(brush.transform, Monster.Animator.LookTarget);
			var offset = Monster.Head.transform.position - Monster.Head.MapPosition;
			// While the brush floats, the head sits more than 8 left of and 5 above its map
			// position.
			Assert.True(offset.x < -8 && offset.y > 5);
			// Holding the brush at (-420, 250) turns the lean the other way: more than 15 right
			// and 8 down.
			Grab(new Vector3(-420, 250, 0));
			offset = Monster.Head.transform.position - Monster.Head.MapPosition;
			var tilt = Monster.Head.transform.localEulerAngles.z;
			Assert.True(offset.x > 15 && offset.y < -8);
			// localEulerAngles.z comes as 0 to 360; values over 180 are shifted down by 360, so
			// 355 reads as −5, inside −7 to −3.
			Assert.InRange(tilt > 180 ? tilt - 360 : tilt, -7f, -3f);
		}

		[Fact]
		public void CleanTeethThenLettingGoSinksTheBrushSparklesAndLoadsTheAccessoryScene()
		{
			World.Start("BrushScene");
			var brush = Grab(Mouth.transform.position);
			// 150 frames of 50-pixel strokes run past the 120 counted frames of the last step, so
			// both rows end White.
			Scrub(Mouth.transform.position, 25, 150);
			Assert.Equal(MonsterTeeth.ColorState.White, Mouth.TeethUpper.TargetColorState);
			Assert.Equal(MonsterTeeth.ColorState.White, Mouth.TeethLower.TargetColorState);
			// Letting go with clean teeth makes the brush sink without paste, starts the reveal
			// and adds a sparkle to the mouth.
			Release(brush);
			Assert.True(brush.ShouldSink);
			Assert.Equal(ToothBrush.ToothPasteState.ToothPasteStateFinished, brush.CurrentPasteState);
			Assert.Equal(ToothBrush.BrushOrientation.DefaultNoToothpaste, brush.CurrentOrientation);
			Assert.Equal(Monster.States.BrushingReveal, Monster.Animator.CurrentState);
			var reveal = Monster.AudioController.Reactions[(int)MonsterAudioController.States.BrushingReveal].Source;
			Assert.True(World.Until(() => reveal.isPlaying, 5));
			Assert.NotNull(Mouth.transform.Find("Sparkle(Clone)"));
			Assert.True(World.Until(() => Application.loadedLevelName == "AccessoryScene"));
			Assert.Empty(World.Errors);
		}

		[Fact]
		public void LettingGoBeforeTheTeethAreCleanLeavesTheMonsterWaiting()
		{
			World.Start("BrushScene");
			var brush = Grab(Mouth.transform.position);
			// 30 frames stay under the 40 counted frames of the first step, so the teeth are not
			// clean at release.
			Scrub(Mouth.transform.position, 25, 30);
			Release(brush);
			Assert.False(brush.ShouldSink);
			// The brush keeps half its paste and goes back to floating instead of sinking.
			Assert.Equal(ToothBrush.BrushOrientation.DefaultHalfPaste, brush.CurrentOrientation);
			Assert.Equal(Monster.States.BrushingToIdle, Monster.Animator.CurrentState);
			Assert.True(World.Until(() => Monster.Animator.CurrentState == Monster.States.BrushingIdle));
			Assert.True(World.Until(() => brush.CurrentState == ActivityItem.States.Float));
			// Two more seconds still leave this scene loaded and the monster idle.
			World.Seconds(2);
			Assert.Equal("BrushScene", Application.loadedLevelName);
			Assert.Equal(Monster.States.BrushingIdle, Monster.Animator.CurrentState);
		}

		[Fact]
		public void ABrushThrownOffTheSideSinksAndTheNextOneComes()
		{
			World.Start("BrushScene");
			var brush = FloatingBrush();
			// Dragged off toward (1000, 700), the brush ends up Stashed.
			World.Drag(World.ScreenOf(brush.transform.position), new Vector2(1000, 700), 6);
			Assert.True(World.Until(() => brush.CurrentState == ActivityItem.States.Stashed));
			var next = FloatingBrush();
			Assert.NotSame(brush, next);
			// The monster now looks at the new brush.
			Assert.Equal(next.transform, Monster.Animator.LookTarget);
			Assert.Empty(World.Errors);
		}

		[Theory]
		[InlineData("upper", ToothBrush.BrushOrientation.ThreeQuarterUp, true, false)]
		[InlineData("lower", ToothBrush.BrushOrientation.ThreeQuarterDown, false, true)]
		[InlineData("beside", ToothBrush.BrushOrientation.ThreeQuarterUp, true, false)]
		[InlineData("wide", ToothBrush.BrushOrientation.BackFacing, false, false)]
		public void AStrokeBrushesTheRowItIsOver(string where, ToothBrush.BrushOrientation orientation, bool upper, bool lower)
		{
			World.Start("BrushScene");
			var brush = Grab(Mouth.transform.position);
			// The row to aim at: the lower row for "lower", otherwise the upper one.
			var row = (where == "lower" ? Mouth.TeethLower : Mouth.TeethUpper).Bounds;
			// Half the width of the brush's Bounds child renderer, its reach on either side of its
			// centre.
			var reach = brush.transform.Find("Bounds").GetComponent<Renderer>().bounds.extents.x;
			// Beside the row, the brush's edge is past the row's end by a sixth of its half width (within the third the
			// rows are grown by) or by a half (beyond it).
			var at = row.center + (where == "beside" ? 1 / 6f : where == "wide" ? 1 / 2f : -1) * row.extents.x * Vector3.right;
			if (where == "beside" || where == "wide")
				at.x += row.extents.x + reach;
			Glide(brush, at);
			// 50 frames of 30-pixel vertical strokes are enough for one step, so a brushed row
			// goes to Beige and an unbrushed one stays DarkBeige.
			Scrub(at, 15, 50, null, true);
			Assert.Equal(orientation, brush.CurrentOrientation);
			Assert.Equal(upper ? MonsterTeeth.ColorState.Beige : MonsterTeeth.ColorState.DarkBeige, Mouth.TeethUpper.TargetColorState);
			Assert.Equal(lower ? MonsterTeeth.ColorState.Beige : MonsterTeeth.ColorState.DarkBeige, Mouth.TeethLower.TargetColorState);
		}

		// A row steps a shade lighter each third of two seconds of strokes of at least 20 pixels a frame; slower strokes
		// earn nothing but keep what was earned.
		[Fact]
		public void CleaningTimeAddsUpPerRowFromStrokesOfTwentyPixels()
		{
			World.Start("BrushScene");
			var brush = Grab(Mouth.transform.position);
			var at = Mouth.TeethUpper.Bounds.center;
			Glide(brush, at);
			var shades = new MonsterTeeth.ColorState[130];
			// 10.5 gives 21-pixel strokes, which count; 37 counted frames stay under the 40 of the
			// first step.
			Scrub(at, 10.5f, 37, i => shades[i] = Mouth.TeethUpper.TargetColorState);
			// 9.5 gives 19-pixel strokes, which add nothing, and the shade stays where it was.
			Scrub(at, 9.5f, 60);
			Assert.Equal(MonsterTeeth.ColorState.DarkBeige, Mouth.TeethUpper.TargetColorState);
			// Counting resumes from 37; shades[37 + i] records each frame so the steps can be
			// found.
			Scrub(at, 10.5f, 90, i => shades[37 + i] = Mouth.TeethUpper.TargetColorState);
			// Steps after 40, 80 and 120 counted frames (the first stroke is too short, and counting lags a frame or two).
			Assert.Equal(MonsterTeeth.ColorState.DarkBeige, shades[39]);
			Assert.Equal(MonsterTeeth.ColorState.Beige, shades[46]);
			Assert.Equal(MonsterTeeth.ColorState.Beige, shades[79]);
			Assert.Equal(MonsterTeeth.ColorState.LightBeige, shades[86]);
			Assert.Equal(MonsterTeeth.ColorState.LightBeige, shades[119]);
			Assert.Equal(MonsterTeeth.ColorState.White, shades[126]);
			// The lower row was never brushed and stays DarkBeige.
			Assert.Equal(MonsterTeeth.ColorState.DarkBeige, Mouth.TeethLower.TargetColorState);
		}
	}
}
