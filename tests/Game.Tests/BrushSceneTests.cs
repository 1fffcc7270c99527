using System;
using System.Linq;
using BelreVo;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	public class BrushSceneTests
	{
		readonly ITestOutputHelper mOut;
		public BrushSceneTests(ITestOutputHelper o) { mOut = o; }

		static Monster Monster { get { return GameManager.Instance.Monster; } }
		static MonsterMouth Mouth { get { return (MonsterMouth)Monster.GetPart(Monster.Parts.Mouth); } }
		static ToothBrush[] Brushes { get { return GameObject.Find("BrushScene").transform.Find("BrushStash").GetComponentsInChildren<ToothBrush>(); } }

		static ToothBrush FloatingBrush()
		{
			ToothBrush brush = null;
			Assert.True(World.Until(() => (brush = Brushes.FirstOrDefault(b => b.CurrentState == ActivityItem.States.Float)) != null));
			return brush;
		}

		// Picks up the floating brush and glides it to a point in strokes too short to brush, then lets it settle there.
		static ToothBrush Grab(Vector3 world)
		{
			var brush = FloatingBrush();
			Vector2 from = World.ScreenOf(brush.transform.position), to = World.ScreenOf(world);
			World.Touch(TouchPhase.Began, from);
			int steps = Mathf.CeilToInt(Vector2.Distance(from, to) / 10);
			for (int i = 1; i <= steps; i++)
				World.Touch(TouchPhase.Moved, from + (to - from) * ((float)i / steps));
			for (int i = 0; i < 40; i++)
				World.Touch(TouchPhase.Moved, to);
			Assert.Equal(ActivityItem.States.Drag, brush.CurrentState);
			return brush;
		}

		// Side-to-side strokes of 2*half pixels a frame around a world point.
		static void Scrub(Vector3 world, float half, int frames, Action<int> eachFrame = null)
		{
			var at = World.ScreenOf(world);
			for (int i = 0; i < frames; i++)
			{
				World.Touch(TouchPhase.Moved, at + new Vector2(i % 2 == 0 ? half : -half, 0));
				if (eachFrame != null)
					eachFrame(i);
			}
		}

		static void Release(ToothBrush brush)
		{
			World.Touch(TouchPhase.Ended, World.ScreenOf(brush.transform.position));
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
			Scrub(Mouth.transform.position, 25, 50, i =>
			{
				headX[i] = Monster.Head.transform.position.x;
				most = Math.Max(most, bubbles.Cast<Transform>().Count(b => b.gameObject.activeSelf));
			});
			Assert.True(most > 0);
			Assert.True(headX.Max() - headX.Min() > 20);
			Assert.Equal(ToothBrush.BrushOrientation.ThreeQuarterUp, brush.CurrentOrientation);
			Assert.Equal(MonsterTeeth.ColorState.Beige, Mouth.TeethUpper.TargetColorState);
			Assert.Equal(MonsterTeeth.ColorState.Beige, Mouth.TeethLower.TargetColorState);
			Assert.True(Mouth.TeethUpper.ActiveColor.r > MonsterTeeth.Colors[3].r);
			Assert.Empty(World.Errors);
		}
	}
}
