/*
 * Runs three framework checks against loaded scenes: how touches pass through the shared
 * TouchDispatcher, how GameManager.GoToScene moves the persistent monster from one scene
 * controller to the next, and how an eye part's mesh animation reports each frame to its
 * delegates. Two small recorder classes stand in as observers and delegates, and list what they
 * are given in order. The tests then compare those lists with what the game should produce.
 * RevealAndPaint brings DrawScene to the point where painting is enabled.
 */
using System.Collections.Generic;
using System.Linq;
using BelreVo;
using SagoEngine;
using SagoNavigation;
using SagoTouch;
using UnityEngine;
using Xunit;
using Touch = SagoTouch.Touch;
using TouchPhase = UnityEngine.TouchPhase;

namespace Game.Tests
{
	public class FrameworkTests
	{
		// Records what the dispatcher hands it; claims the touches it is told to.
		class Recorder : ISingleTouchObserver
		{
			/// <summary>
			/// The value OnTouchBegan returns; true claims the touch, so this observer gets the
			/// later phases.
			/// </summary>
			public bool Claims;
			public readonly List<string> Calls = new List<string>();
			public bool OnTouchBegan(Touch touch) { Calls.Add("Began"); return Claims; }
			public void OnTouchMoved(Touch touch) { Calls.Add("Moved"); }
			public void OnTouchEnded(Touch touch) { Calls.Add("Ended"); }
			public void OnTouchCancelled(Touch touch) { Calls.Add("Cancelled"); }
		}

		// Records the frames a part reports (with the engine time) and what a sub-part's animator reports.
		class FrameRecorder : IMonsterPartDelegate, IMeshAnimatorDelegate
		{
			/// <summary>
			/// Frames and Times are filled together, one entry per part frame, so index i of each
			/// describes the same frame.
			/// </summary>
			public readonly List<int> Frames = new List<int>();
			public readonly List<float> Times = new List<float>();
			public readonly List<string> Calls = new List<string>();
			public void OnMonsterPartFrame(MonsterPart part) { Frames.Add(part.CurrentFrame); Times.Add(Time.time); }
			public void OnMeshAnimatorFrame(MeshAnimator animator) { Calls.Add("Frame" + animator.CurrentFrame); }
			public void OnMeshAnimatorPlay(MeshAnimator animator) { Calls.Add("Play"); }
			public void OnMeshAnimatorStop(MeshAnimator animator) { Calls.Add("Stop"); }
		}

		// Three slime taps reveal the monster (DrawSceneController.OnTouchBegan via MonsterPicker); then painting is on.
		static DrawSurface RevealAndPaint()
		{
			World.Start("DrawScene");
			// The taps are sent only once the camera has settled at y 0.
			Assert.True(World.Until(() => Camera.main.transform.position.y == 0));
			for (int i = 0; i < 3; i++)
			{
				World.Tap(new Vector2(200, 150));
				World.Frames(30);
			}
			// The surface sits inactive under DrawingManager until the reveal, so it is found by
			// path and not by Find on active objects.
			var surface = GameObject.Find("DrawScene").transform.Find("DrawingManager/DrawSurface");
			Assert.True(World.Until(() => surface.gameObject.activeSelf));
			return surface.GetComponent<DrawSurface>();
		}

		[Fact]
		public void TouchesReachTheEatSceneThroughTheDispatcher()
		{
			World.Start("EatScene");
			FoodItem food = null;
			Assert.True(World.Until(() => (food = Object.FindObjectsOfType<FoodItem>().FirstOrDefault(f => f.CurrentState == ActivityItem.States.Float)) != null));
			var before = new Recorder { Claims = false };
			var after = new Recorder { Claims = true };
			// Priority 1 puts this observer ahead of the food and -1 puts the other behind it, as
			// the final assertions on their calls show.
			TouchDispatcher.Instance.Add(before, 1, false);
			TouchDispatcher.Instance.Add(after, -1, true);

			var start = World.ScreenOf(food);
			World.Touch(TouchPhase.Began, start);
			// A pressed food grows to 1.05 scale and returns to 1 on release.
			Assert.Equal(1.05f, food.transform.localScale.x, 3);
			// Less than MIN_DIST_FOR_EAT in all: the food stays afloat; past it the food is grabbed.
			World.Touch(TouchPhase.Moved, start + new Vector2(8, 0));
			World.Touch(TouchPhase.Moved, start + new Vector2(16, 0));
			Assert.Equal(ActivityItem.States.Float, food.CurrentState);
			// The cumulative offset goes 8, 16, then 24 pixels, so only this third move crosses
			// the grab distance.
			World.Touch(TouchPhase.Moved, start + new Vector2(24, 0));
			Assert.Equal(ActivityItem.States.Drag, food.CurrentState);
			World.Touch(TouchPhase.Ended, start + new Vector2(24, 0));
			Assert.Equal(1f, food.transform.localScale.x, 3);
			// The food leaves Drag one frame after the release, not on the frame of the Ended
			// touch.
			World.Frames(1);
			Assert.NotEqual(ActivityItem.States.Drag, food.CurrentState);

			// The observer that declined gets no follow-up; the one behind the claimer sees nothing.
			Assert.Equal(new[] { "Began" }, before.Calls);
			Assert.Empty(after.Calls);
			Assert.Empty(World.Errors);
		}

		[Fact]
		public void GoToSceneHandsTheMonsterToTheNextScene()
		{
			var surface = RevealAndPaint();
			var manager = GameManager.Instance;
			var monster = manager.Monster;
			var draw = Object.FindObjectOfType<DrawSceneController>();
			Assert.Contains(draw, World.Private<List<IMonsterAnimatorDelegate>>(monster.Animator, "mDelegates"));

			manager.GoToScene("EatScene", 0);
			Assert.True(World.Until(() => Application.loadedLevelName == "EatScene"));
			World.Frames(1);
			// The old controller let go of the monster (transition out) and stopped drawing (will be destroyed).
			Assert.True(draw == null);
			Assert.False(surface.gameObject.activeSelf);
			var eat = Object.FindObjectOfType<EatSceneController>();
			Assert.Equal("EatScene", eat.SceneName);
			var delegates = World.Private<List<IMonsterAnimatorDelegate>>(monster.Animator, "mDelegates");
			Assert.DoesNotContain(draw, delegates);
			Assert.Contains(eat, delegates);
			// The persistent objects survive, and the transitions are gone.
			Assert.Same(manager, GameManager.Instance);
			Assert.Same(monster, GameManager.Instance.Monster);
			// Unity's implicit bool conversion is true only while the object has not been
			// destroyed.
			Assert.True(monster);
			Assert.Empty(Object.FindObjectsOfType<SceneTransition>());
			Assert.Empty(World.Errors);
		}

		[Fact]
		public void AnEyePlaysItsBlinkFrameByFrame()
		{
			World.Start("DrawScene");
			var monster = GameManager.Instance.Monster;
			var eye = monster.GetAllEyes()[0];
			// Only the Common asset group is requested, and the wait below holds until Blink's
			// meshes are loaded for this eye.
			monster.AssetLoader.RequiredAssetGroups = new List<MonsterAssetLoader.AssetGroups> { MonsterAssetLoader.AssetGroups.Common };
			Assert.True(World.Until(() => eye.StateIsLoaded(Monster.States.Blink)));
			var recorder = new FrameRecorder();
			eye.Delegate = recorder;
			// One recorder serves both as the part's delegate and as its ball's animator delegate,
			// so part frames and animator calls land in separate lists.
			eye.Ball.Delegate = recorder;

			eye.Play(Monster.States.Blink, 0);
			var element = eye.Mask.MeshSet.ActiveElement;
			Assert.Equal(monster.StateStringForPart(Monster.States.Blink, eye), element.name);
			var animation = element.Animator.Animation;
			int last = element.Animator.LastFrame;
			// More than two frames are needed for the order and spacing checks to mean anything.
			Assert.True(last > 1);
			Assert.True(World.Until(() => !eye.IsPlaying, 600));
			World.Frames(10);

			// Each frame in order, one frame interval of engine time apart, then the stop.
			Assert.Equal(Enumerable.Range(0, last + 1), recorder.Frames);
			for (int i = 1; i < recorder.Times.Count; i++)
				Assert.InRange(recorder.Times[i] - recorder.Times[i - 1], 1f / animation.Framerate - 1f / 60, 1f / animation.Framerate + 1f / 60);
			Assert.Equal(new[] { "Play" }.Concat(Enumerable.Range(0, last + 1).Select(f => "Frame" + f)).Concat(new[] { "Stop" }), recorder.Calls);
			Assert.True(eye.IsOnLastFrame);
			// After stopping, the mask still shows the mesh of the last frame.
			Assert.Same(animation.Frames[last], eye.Mask.MeshFilter.sharedMesh);
			Assert.Empty(World.Errors);
		}
	}
}
