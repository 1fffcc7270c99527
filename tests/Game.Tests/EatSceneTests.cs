using System.Linq;
using BelreVo;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EatSceneTests : MonsterSceneTests
	{
		static FoodItem[] Foods { get { return GameObject.Find("EatScene").transform.Find("FoodStash").GetComponentsInChildren<FoodItem>(); } }

		static FoodItem FloatingFood()
		{
			return World.Floating(() => Foods, 1500);
		}

		static int OutOfStash()
		{
			return Foods.Count(f => f.CurrentState != ActivityItem.States.Stashed);
		}

		// Drags the food to a screen point, holds it there still, then lets go.
		static void DragFood(FoodItem item, Vector2 to)
		{
			World.DragHoldRelease(World.ScreenOf(item.transform.position), to, 40, 30);
		}

		// The eat check sees the head before the food tracker bends it, so aim a little above the drawn mouth.
		static Vector2 MouthTarget { get { return World.ScreenOf(Mouth.Transform.position) + new Vector2(0, 50); } }

		static void Feed(FoodItem item)
		{
			DragFood(item, MouthTarget);
			Assert.True(World.Until(() => item.CurrentState == ActivityItem.States.Stashed, 1500));
		}

		[Fact]
		public void FoodDraggedToTheMouthIsEatenAndTheNextRises()
		{
			World.Start("EatScene");
			var food = FloatingFood();
			var teeth = Mouth.TeethLower.TargetColorState;
			DragFood(food, MouthTarget);
			Assert.True(World.Until(() => food.CurrentState != ActivityItem.States.Drag && food.CurrentState != ActivityItem.States.Drop, 30));
			Assert.Equal(ActivityItem.States.Feed, food.CurrentState);
			Assert.Equal(Monster.States.Eat, Monster.Animator.CurrentState);
			Assert.Equal(teeth + 1, Mouth.TeethLower.TargetColorState);
			Assert.Equal(teeth + 1, Mouth.TeethUpper.TargetColorState);
			Assert.True(World.Until(() => food.CurrentState == ActivityItem.States.Stashed, 600));
			var next = FloatingFood();
			Assert.NotSame(food, next);
			Assert.Empty(World.Errors);
		}

		[Fact]
		public void FoodLetGoAwayFromTheMouthSplashesAndFloatsAgain()
		{
			World.Start("EatScene");
			var food = FloatingFood();
			var at = World.ScreenOf(food.transform.position);
			DragFood(food, new Vector2(at.x, at.y + 250));
			Assert.True(World.Until(() => food.CurrentState == ActivityItem.States.Float, 300));
			Assert.Equal(Monster.States.EatDroppedFood, Monster.Animator.CurrentState);
			// The monster puts the dropped food down and waits on the last frame; the food stays out to be regrabbed.
			Assert.True(World.Until(() => Monster.Head.IsOnLastFrame, 600));
			World.Frames(60);
			Assert.Equal(ActivityItem.States.Float, food.CurrentState);
			Assert.Equal(1, OutOfStash());
			Feed(food);
			Assert.Empty(World.Errors);
		}

		[Fact]
		public void FoodThrownOffTheSideSinksAndTheNextComes()
		{
			World.Start("EatScene");
			var food = FloatingFood();
			var at = World.ScreenOf(food.transform.position);
			DragFood(food, new Vector2(1200, at.y + 150));
			// It splashes off screen and sinks while the monster has put the dropped food down; then the next rises.
			Assert.True(World.Until(() => food.CurrentState == ActivityItem.States.Stashed, 600));
			Assert.Equal(Monster.States.EatDroppedFood, Monster.Animator.CurrentState);
			Assert.Equal(MonsterTeeth.ColorState.White, Mouth.TeethLower.TargetColorState);
			var next = FloatingFood();
			Assert.NotSame(food, next);
			Assert.Empty(World.Errors);
		}

		[Fact]
		public void SwappingTheMouthSwapsTheFoodBits()
		{
			World.Start("EatScene");
			FloatingFood();
			var old = Mouth;
			var bits = old.TeethLower.Transform.Find("FoodBitsMouth" + old.TypeIndex + "(Clone)");
			Assert.NotNull(bits);
			var at = World.ScreenOf(old.transform.position);
			World.Drag(at, at + new Vector2(-350, -250), 60, false);
			World.Touch(TouchPhase.Ended, at + new Vector2(-350, -250));
			Assert.NotSame(old, Mouth);
			Assert.NotEqual(old.TypeIndex, Mouth.TypeIndex);
			var fresh = Mouth.TeethLower.Transform.Find("FoodBitsMouth" + Mouth.TypeIndex + "(Clone)");
			Assert.NotNull(fresh);
			// The next bite colours and plays the new bits.
			var food = FloatingFood();
			Feed(food);
			Assert.Equal((Color)food.FoodColor, fresh.Find("Inner").GetComponent<Renderer>().material.color);
			Assert.Empty(World.Errors);
		}

		[Fact]
		public void ThreeFoodsMakeTheMonsterBurpAndLoadTheBrushScene()
		{
			World.Start("EatScene");
			for (int i = 0; i < 3; i++)
			{
				Assert.NotEqual(Monster.States.EatBurp, Monster.Animator.CurrentState);
				Feed(FloatingFood());
				Assert.Equal((MonsterTeeth.ColorState)(i + 1), Mouth.TeethLower.TargetColorState);
			}
			Assert.True(World.Until(() => Monster.Animator.CurrentState == Monster.States.EatBurp, 600));
			// The food bits are gone before the burp, and no fourth food rises.
			Assert.Null(Mouth.TeethLower.Transform.Find("FoodBitsMouth" + Mouth.TypeIndex + "(Clone)"));
			Assert.Equal(0, OutOfStash());
			Assert.True(World.Until(() => Application.loadedLevelName == "BrushScene", 1500));
			// The brush scene's intro sound starts on its trigger frame of the mouth's intro.
			Assert.True(World.Until(() => Monster.AudioController.Reactions[(int)MonsterAudioController.States.BrushingIntro].Source.isPlaying, 5));
			Assert.Equal(Monster.States.BrushingIntro, Mouth.CurrentState);
			Assert.Empty(World.Errors);
		}

		[Fact]
		public void FoodIsEatenOnlyWhenLetGoSlowlyInsideTheMouthHole()
		{
			World.Start("EatScene");
			var food = FloatingFood();
			// Flung sideways straight through the hole: too fast to be eaten.
			var hole = World.ScreenOf(Mouth.Bounds.center);
			World.Drag(World.ScreenOf(food.transform.position), hole + new Vector2(-250, 0), 40, false);
			for (int i = 0; i < 30; i++)
				World.Touch(TouchPhase.Stationary, hole + new Vector2(-250, 0));
			World.Touch(TouchPhase.Moved, hole + new Vector2(100, 0));
			World.Touch(TouchPhase.Ended, hole + new Vector2(100, 0));
			Assert.True(World.Until(() => food.CurrentState == ActivityItem.States.Float || food.CurrentState == ActivityItem.States.Stashed, 600));
			// With no hole shown (its state not loaded) a 300 by 200 box round the mouth counts instead.
			food = FloatingFood();
			DragFood(food, World.ScreenOf(Mouth.Transform.position) + new Vector2(120, 50));
			Mouth.Hole.MeshSet.Activate("none", null, null);
			Assert.True(World.Until(() => food.CurrentState != ActivityItem.States.Drag && food.CurrentState != ActivityItem.States.Drop, 30));
			Assert.Equal(ActivityItem.States.Feed, food.CurrentState);
			Assert.Empty(World.Errors);
		}
	}
}
