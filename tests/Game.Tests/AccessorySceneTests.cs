/*
 * Exercises the accessory round end to end through the World input helpers: each test starts the
 * scene, takes the item that has risen in the tray, drags it to a screen point and checks where it
 * ends up. Other tests go on through the buttons that take a photo, finish the round or go home.
 * The static helpers look the scene up by name on every call, so they keep working after
 * GameManager reloads it. Floating is asked again after each placement, because the item just
 * placed is no longer the floating one. Each test ends by checking that World.Errors is empty.
 */
using System;
using System.IO;
using System.Linq;
using BelreVo;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class AccessorySceneTests : MonsterSceneTests
	{
		/// <summary>
		/// Found by name on each read, so after a reload it is the new scene's root; a reference
		/// kept from before turns false once that object is destroyed, which the limit test relies
		/// on.
		/// </summary>
		static Transform Scene { get { return GameObject.Find("AccessoryScene").transform; } }

		// The floating prop or sticker clone, once it has risen.
		static AccessoryItem Floating(string kind)
		{
			// Matches by name prefix, so "Prop" or "Sticker" finds any clone named that way; the
			// query goes to World.Floating as a function, so it sees the items present when it
			// runs, not when this is called.
			return World.Floating(() => Scene.Find("ActiveAccessories").GetComponentsInChildren<AccessoryItem>().Where(i => i.name.StartsWith(kind)));
		}

		// Drags the item to a screen point, holds still there, and lets go.
		static void Place(AccessoryItem item, Vector2 to)
		{
			// Starts from wherever the item is on screen now, so the item need not be at a known
			// spot.
			World.DragHoldRelease(World.ScreenOf(item.transform.position), to, 20, 20);
		}

		static Vector2 ScreenOf(MonsterPart part)
		{
			return World.ScreenOf(part.transform.position);
		}

		static void Stamp(string kind, MonsterPart part)
		{
			// Drops the risen item of that kind onto the part's centre on screen.
			Place(Floating(kind), ScreenOf(part));
		}

		static void TapButton(string name)
		{
			var button = Scene.Find(name);
			// Waits for the button's renderer to be enabled first, so the tap is not sent before
			// the button is shown.
			World.Until(() => button.GetComponent<Renderer>().enabled);
			World.Tap(World.ScreenOf(button.position));
		}

		// Done ends the round; true once the next DrawScene has loaded.
		static bool CompleteRound()
		{
			TapButton("DoneButton");
			// The result of Until is passed on so callers can assert on it instead of failing
			// here.
			return World.Until(() => Application.loadedLevelName == "DrawScene", 3000);
		}

		[Fact]
		public void DroppingOnTheMonsterStampsItAndElsewhereItSinks()
		{
			World.Start("AccessoryScene");
			var prop = Floating("Prop");
			// Exactly one sound controller sits under the prop.
			Assert.Single(prop.GetComponentsInChildren<ActivityItemSoundController>());
			Place(prop, ScreenOf(Monster.Head));

			Assert.Equal(ActivityItem.States.Stamped, prop.CurrentState);
			// Parenting to the head is what makes the prop follow it below: moving the head 100
			// units right moves the prop's x by the same 100.
			Assert.Same(Monster.Head.transform, prop.transform.parent);
			Assert.Contains(prop, Monster.Head.AccessoryItems);
			Assert.Same(prop.StampedMaterial, prop.GetComponent<Renderer>().sharedMaterial);
			// The first stamp sits at z 349.9, to three decimals; the limit test shows later
			// stamps stepping 0.1 lower.
			Assert.Equal(349.9f, prop.transform.position.z, 3);
			var x = prop.transform.position.x;
			Monster.Head.transform.position += Vector3.right * 100;
			Assert.Equal(x + 100, prop.transform.position.x, 3);
			// Placing the prop lets another one rise, so a fresh lookup gives a different object.
			Assert.NotSame(prop, Floating("Prop"));

			var sticker = Floating("Sticker");
			// A point away from the monster, so the sticker has no part to land on.
			Place(sticker, new Vector2(900, 500));
			Assert.Equal(ActivityItem.States.Drop, sticker.CurrentState);
			// !sticker uses UnityEngine.Object's conversion to bool, which turns false once the
			// object is destroyed.
			Assert.True(World.Until(() => !sticker));
			Assert.NotNull(Floating("Sticker"));
			Assert.Empty(World.Errors);
		}

		[Fact]
		public void PhotoShowsAPolaroidSavesAPngAndEndsTheActivity()
		{
			World.Start("AccessoryScene");
			// The capture is centred on its area, 75% of the main view's height around orthographicSize.
			Assert.Equal(Camera.main.orthographicSize, Scene.Find("RenderingCamera").position.y);
			// A fresh empty folder makes the saved photo the only photo*.png in it, so Single
			// below finds exactly that file.
			EngineHost.PersistentDataPath = Directory.CreateTempSubdirectory().FullName;
			Stamp("Prop", Monster.Head);
			TapButton("PhotoButton");
			var polaroid = Scene.Find("Polaroid").GetComponent<Polaroid>();
			Assert.True(World.Until(() => polaroid.DidArrive, 600));

			Assert.True(polaroid.GetComponent<Renderer>().enabled);
			Assert.NotNull(polaroid.GetComponent<Renderer>().material.mainTexture);
			var file = Directory.GetFiles(EngineHost.PersistentDataPath, "photo*.png").Single();
			// The first eight bytes must be the PNG signature, which the stub's EncodeToPNG
			// writes.
			Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, File.ReadAllBytes(file).Take(8).ToArray());
			// The save goes through an Android plugin call that EngineHost records as text, with
			// the file's full path as its first argument.
			Assert.Contains("android.unity.plugin.SaveScreenshot.SaveImage(" + file + ", android.app.Activity)", EngineHost.AndroidCalls);

			World.Seconds(2);
			// After two seconds, a tap at (500, 400) puts the polaroid away, hides the accessory
			// tray and sets the monster to Scared.
			World.Tap(new Vector2(500, 400));
			Assert.False(polaroid.GetComponent<Renderer>().enabled);
			Assert.False(Scene.Find("ActiveAccessories").gameObject.activeSelf);
			Assert.True(World.Until(() => Monster.Animator.CurrentState == Monster.States.Scared, 600));
			Assert.Empty(World.Errors);
		}

		[Fact]
		public void DonePlaysTheOutroAndLoadsTheNextMonster()
		{
			World.Start("AccessoryScene");
			var first = Monster;
			// Reads GameManager's private shuffled order; round one shows order[0], so order[1]
			// names the monster the next round brings.
			var order = World.Private<System.Collections.Generic.List<int>>(GameManager.Instance, "m_MonsterIndices");
			Stamp("Prop", Monster.Head);
			TapButton("DoneButton");
			// The outro first plays the Scared reaction on the current monster, and only then does
			// the draw scene load.
			Assert.True(World.Until(() => first.Animator.CurrentState == Monster.States.Scared, 600));
			Assert.True(World.Until(() => Application.loadedLevelName == "DrawScene", 3000));
			// Two more frames let the old monster's deferred destruction happen before first is
			// checked.
			World.Frames(2);

			Assert.False(first);
			Assert.Equal(1, GameManager.Instance.NumRoundsComplete);
			Assert.Equal("Monster" + order[1], Monster.name);
			Assert.Empty(World.Errors);
		}

		[Fact]
		public void HomeButtonFromTheSecondRoundGoesToTitleWhereATapStartsTheFirstRoundAgain()
		{
			World.Start("AccessoryScene");
			Stamp("Prop", Monster.Head);
			Assert.True(CompleteRound());
			// Right after the draw scene loads there is no home button yet; it appears later and
			// is waited for.
			Assert.Null(GameObject.Find("HomeButton"));
			GameObject home = null;
			// The assignment inside the lambda keeps the found button for the checks made after
			// the title scene.
			Assert.True(World.Until(() => (home = GameObject.Find("HomeButton")) && home.GetComponent<Renderer>().enabled, 120));

			World.Tap(new Vector2(50, 718));
			Assert.True(World.Until(() => Application.loadedLevelName == "Title", 600));
			World.Seconds(1);
			// Going home resets the round count to 0 and drops the monster, while the same home
			// button object survives, hidden.
			Assert.Equal(0, GameManager.Instance.NumRoundsComplete);
			Assert.Null(World.Private<Monster>(GameManager.Instance, "m_Monster"));
			Assert.False(home.GetComponent<Renderer>().enabled);

			// A tap on the title screen starts again at GAME_START_SCENE with a new monster, still
			// with no rounds counted.
			World.Tap(new Vector2(512, 384));
			Assert.True(World.Until(() => Application.loadedLevelName == GameManager.GAME_START_SCENE, 600));
			World.Seconds(2);
			Assert.Equal(0, GameManager.Instance.NumRoundsComplete);
			Assert.NotNull(World.Private<Monster>(GameManager.Instance, "m_Monster"));
			Assert.False(home.GetComponent<Renderer>().enabled);
			Assert.Empty(World.Errors);
		}

		[Fact]
		public void AnAccessoryLandsOnTheHighestPartItTouchesButNotTheNeckUnderTheSlime()
		{
			World.Start("AccessoryScene");
			// Each prop lands on the part whose centre it was dropped on, so the eye wins over the
			// head it sits on.
			foreach (var part in new MonsterPart[] { Monster.Head, Monster.GetPart(Monster.Parts.Eye1), Monster.Neck })
			{
				var prop = Floating("Prop");
				Place(prop, ScreenOf(part));
				Assert.Same(part.transform, prop.transform.parent);
			}

			var sticker = Floating("Sticker");
			// 15 pixels below the middle slime's surface on screen (screen y grows upward), where
			// the hit detector still finds the neck.
			var underSlime = World.ScreenOf(GameManager.Instance.Slime.Middle.Surface) - Vector2.up * 15;
			Assert.Same(Monster.Neck, Monster.HitDetector.Detect(underSlime, true));
			// Inside an eye's box (its lash) but off its mesh (its mask), the head behind it is found.
			var eye = Monster.GetPart(Monster.Parts.Eye1);
			Assert.Same(Monster.Head, Monster.HitDetector.Detect(World.ScreenOf(eye.transform.position + Vector3.right * 31), true));
			// Even so, a sticker dropped there does not stamp on the neck but drops.
			Place(sticker, underSlime);
			Assert.Equal(ActivityItem.States.Drop, sticker.CurrentState);
			Assert.Empty(World.Errors);
		}

		[Fact]
		public void PastTheLimitTheOldestGoesAndAShakeKnocksOffAtMostTheNewest()
		{
			World.Start("AccessoryScene");
			EngineHost.AndroidGLRenderer = "PowerVR SGX 540"; // a slow device: 50 stamps, 6 shaken off
			var fast = Scene;
			// The scene is reloaded after the renderer name is set; the wait holds until the old
			// root is destroyed and a new one is found.
			GameManager.Instance.GoToScene("AccessoryScene", 0);
			Assert.True(World.Until(() => !fast && GameObject.Find("AccessoryScene")));
			var stamped = new System.Collections.Generic.List<AccessoryItem>();
			// 51 stamps, one over the limit of 50, alternating Prop on even i and Sticker on odd
			// i.
			for (int i = 0; i < 51; i++)
			{
				var item = Floating(i % 2 == 0 ? "Prop" : "Sticker");
				Place(item, ScreenOf(Monster.Head));
				stamped.Add(item);
			}

			// The oldest stamp, stamped[0], is destroyed, and the other 50 stay stamped.
			Assert.False(stamped[0]);
			Assert.All(stamped.Skip(1), item => Assert.Equal(ActivityItem.States.Stamped, item.CurrentState));
			// The 50 survivors run from 349.9 down to 350 − 5.0 = 345.0, that is 349.9 − 49 × 0.1,
			// so the oldest survivor sits where a first stamp does and each newer one 0.1 lower.
			Assert.Equal(349.9f, stamped[1].transform.position.z, 3);
			Assert.Equal(350 - 5.0f, stamped[50].transform.position.z, 3);

			World.Seconds(1);
			World.Shake(60);
			// Skip(45) is indices 45 to 50, the six newest, which drop; indices 1 to 44 stay
			// stamped.
			Assert.All(stamped.Skip(45), item => Assert.Equal(ActivityItem.States.Drop, item.CurrentState));
			Assert.All(stamped.Skip(1).Take(44), item => Assert.Equal(ActivityItem.States.Stamped, item.CurrentState));
			// The knocked-off ones fly off screen, sink there without a sound, and are gone.
			Assert.True(World.Until(() => stamped.Skip(45).All(item => !item)));
			Assert.Empty(World.Errors);
		}

		[Fact]
		public void RoundsWalkTheShuffledSevenAndCount()
		{
			World.Start("AccessoryScene");
			var order = World.Private<System.Collections.Generic.List<int>>(GameManager.Instance, "m_MonsterIndices");
			// The shuffled order holds each of 1 to 7 exactly once.
			Assert.Equal(Enumerable.Range(1, 7), order.OrderBy(i => i));
			// Eight rounds so the order wraps: round 8 uses order[(8 − 1) % 7] = order[0] again,
			// while the completed count goes on to 8.
			for (int round = 1; round <= 8; round++)
			{
				Assert.Equal("Monster" + order[(round - 1) % 7], Monster.name);
				Stamp("Prop", Monster.Head);
				Assert.True(CompleteRound());
				Assert.Equal(round, GameManager.Instance.NumRoundsComplete);
				// Jumps straight back to the accessory scene, so each round needs only a stamp and
				// Done.
				GameManager.Instance.GoToScene("AccessoryScene", 0);
				Assert.True(World.Until(() => Application.loadedLevelName == "AccessoryScene"));
			}
			Assert.Empty(World.Errors);
		}
	}
}
