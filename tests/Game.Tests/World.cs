using System;
using System.Collections.Generic;
using System.Linq;
using BelreVo;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	// Drives the game as the example does: placeholder content, a loaded scene, frames at 1/60 s, touches.
	public static class World
	{
		public static readonly List<string> Logs = new List<string>();

		static World()
		{
			EngineHost.Logged += Logs.Add;
		}

		public static void Start(string scene, string theme = "default", int seed = 1)
		{
			EngineHost.Reset();
			Logs.Clear();
			UnityEngine.Random.InitState(seed);
			EngineHost.Prefs["appTheme"] = theme;
			EngineHost.SetScreen(1024, 768);
			Placeholders.Content.Register();
			EngineHost.LoadScene(scene);
			Frames(1);
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count; i++)
				EngineHost.Step(1f / 60f);
		}

		public static void Seconds(float seconds)
		{
			Frames(Mathf.CeilToInt(seconds * 60));
		}

		// Steps frames until the condition holds; false if it never did within the limit.
		public static bool Until(Func<bool> condition, int maxFrames = 3000)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
					return true;
				Frames(1);
			}
			return condition();
		}

		// The first of the items that floats (risen, ready to grab), once one does.
		public static T Floating<T>(Func<IEnumerable<T>> items, int maxFrames = 3000) where T : ActivityItem
		{
			T item = null;
			Assert.True(Until(() => (item = items().FirstOrDefault(i => i.CurrentState == ActivityItem.States.Float)) != null, maxFrames));
			return item;
		}

		public static void Touch(TouchPhase phase, Vector2 position)
		{
			EngineHost.SetTouches(new UnityEngine.Touch { fingerId = 0, phase = phase, position = position });
			Frames(1);
		}

		public static void Tap(Vector2 position)
		{
			Touch(TouchPhase.Began, position);
			Touch(TouchPhase.Ended, position);
		}

		public static void Drag(Vector2 from, Vector2 to, int frames = 20, bool release = true)
		{
			Touch(TouchPhase.Began, from);
			for (int i = 1; i <= frames; i++)
				Touch(TouchPhase.Moved, from + (to - from) * ((float)i / frames));
			if (release)
				Touch(TouchPhase.Ended, to);
		}

		// Drags to a point, holds still there for a while, then lets go (a slow release).
		public static void DragHoldRelease(Vector2 from, Vector2 to, int moveFrames, int holdFrames)
		{
			Drag(from, to, moveFrames, false);
			for (int i = 0; i < holdFrames; i++)
				Touch(TouchPhase.Stationary, to);
			Touch(TouchPhase.Ended, to);
		}

		// State the game keeps private (a field, else a property).
		public static T Private<T>(object target, string name)
		{
			var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
			var field = target.GetType().GetField(name, flags);
			return (T)(field != null ? field.GetValue(target) : target.GetType().GetProperty(name, flags).GetValue(target));
		}

		public static void Shake(float strength = 8)
		{
			foreach (var x in new[] { strength, -strength, 0 })
			{
				EngineHost.Acceleration = new Vector3(x, -1, 0);
				Frames(1);
			}
		}

		public static Vector2 ScreenOf(Vector3 world)
		{
			return Camera.main.WorldToScreenPoint(world);
		}

		public static Vector2 ScreenOf(Component component)
		{
			var renderer = component.GetComponent<Renderer>();
			return ScreenOf(renderer ? renderer.bounds.center : component.transform.position);
		}

		public static IEnumerable<string> Errors
		{
			get { return Logs.Where(l => l.Contains("Exception")); }
		}
	}

	// The scenes' tests reach the game's monster and its mouth here.
	public class MonsterSceneTests
	{
		protected static Monster Monster { get { return GameManager.Instance.Monster; } }
		protected static MonsterMouth Mouth { get { return Monster.Mouth; } }
	}
}
