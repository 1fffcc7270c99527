/*
 * Turns each frame's engine touches, or the left mouse button as one finger, into one Touch per
 * finger and routes it to observers. A Began is offered in priority order until a swallowing
 * observer claims it; later Moved, Ended and Cancelled phases go only to claimants, while
 * Stationary frames go unreported. Callbacks may add or remove observers, so both loops walk
 * copies and re-check membership.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SagoTouch
{
	// Polls the engine's touches (or the mouse as one finger) each frame and hands them to observers.
	public class TouchDispatcher : MonoBehaviour
	{
		const int MOUSE_FINGER_ID = -1;

		class Entry
		{
			public ISingleTouchObserver Observer;
			public int Priority;
			/// <summary>
			/// When an observer with this flag claims a touch, entries after it are not offered
			/// that touch.
			/// </summary>
			public bool SwallowsTouches;
		}

		static TouchDispatcher s_Instance;

		public static TouchDispatcher Instance
		{
			get
			{
				if (!s_Instance)
				{
					var obj = new GameObject("TouchDispatcher");
					DontDestroyOnLoad(obj);
					s_Instance = obj.AddComponent<TouchDispatcher>();
				}
				return s_Instance;
			}
		}

		// Higher priority first; equal priorities in the order added.
		readonly List<Entry> m_Entries = new List<Entry>();
		readonly Dictionary<int, Touch> m_TouchesByFinger = new Dictionary<int, Touch>();
		readonly Dictionary<Touch, List<ISingleTouchObserver>> m_ClaimsByTouch = new Dictionary<Touch, List<ISingleTouchObserver>>();

		public void Add(ISingleTouchObserver observer, int priority = 0, bool swallowsTouches = true)
		{
			var entry = new Entry { Observer = observer, Priority = priority, SwallowsTouches = swallowsTouches };
			// Inserting before the first lower priority keeps add order among equals: into 1000,
			// 0, 0 a new 0 is appended and a new 500 lands at index 1.
			var index = m_Entries.FindIndex(e => e.Priority < priority);
			m_Entries.Insert(index < 0 ? m_Entries.Count : index, entry);
		}

		public void Remove(ISingleTouchObserver observer)
		{
			// Dropping its claims too means touches already in progress send it nothing more.
			m_Entries.RemoveAll(e => e.Observer == observer);
			foreach (var claims in m_ClaimsByTouch.Values)
				claims.Remove(observer);
		}

		void Update()
		{
			if (Input.touchCount > 0)
			{
				for (var i = 0; i < Input.touchCount; ++i)
				{
					var touch = Input.GetTouch(i);
					Dispatch(touch.fingerId, touch.position, ToPhase(touch.phase));
				}
			}
			else if (Input.GetMouseButtonDown(0))
				Dispatch(MOUSE_FINGER_ID, Input.mousePosition, TouchPhase.Began);
			else if (Input.GetMouseButtonUp(0))
				Dispatch(MOUSE_FINGER_ID, Input.mousePosition, TouchPhase.Ended);
			else if (Input.GetMouseButton(0))
				Dispatch(MOUSE_FINGER_ID, Input.mousePosition, TouchPhase.Moved);
		}

		static TouchPhase ToPhase(UnityEngine.TouchPhase phase)
		{
			switch (phase)
			{
			case UnityEngine.TouchPhase.Began: return TouchPhase.Began;
			case UnityEngine.TouchPhase.Moved: return TouchPhase.Moved;
			case UnityEngine.TouchPhase.Stationary: return TouchPhase.Stationary;
			case UnityEngine.TouchPhase.Ended: return TouchPhase.Ended;
			default: return TouchPhase.Cancelled;
			}
		}

		void Dispatch(int fingerId, Vector2 position, TouchPhase phase)
		{
			Touch touch;
			if (!m_TouchesByFinger.TryGetValue(fingerId, out touch))
			{
				// A finger first seen in another phase began before the dispatcher existed: ignored.
				if (phase == TouchPhase.Began)
					Begin(fingerId, new Touch(position));
				return;
			}

			// A repeated Began for a finger already tracked becomes Moved or Stationary inside
			// Touch.Update and is not offered again.
			touch.Update(position, phase);
			var claims = m_ClaimsByTouch[touch];
			// Ended and Cancelled free the finger id before the calls; any other phase but Moved
			// returns here unreported.
			if (touch.IsCancelledOrEnded)
			{
				m_TouchesByFinger.Remove(fingerId);
				m_ClaimsByTouch.Remove(touch);
			}
			else if (touch.Phase != TouchPhase.Moved)
				return;

			foreach (var observer in claims.ToArray())
			{
				// Observers removed during this dispatch get no further calls.
				if (!m_Entries.Exists(e => e.Observer == observer) || IsDestroyed(observer))
					continue;
				if (touch.Phase == TouchPhase.Moved)
					observer.OnTouchMoved(touch);
				else if (touch.Phase == TouchPhase.Ended)
					observer.OnTouchEnded(touch);
				else
					observer.OnTouchCancelled(touch);
			}
		}

		void Begin(int fingerId, Touch touch)
		{
			var claims = new List<ISingleTouchObserver>();
			m_TouchesByFinger[fingerId] = touch;
			m_ClaimsByTouch[touch] = claims;
			foreach (var entry in m_Entries.ToArray())
			{
				if (!m_Entries.Contains(entry))
					continue;
				// An observer whose object was destroyed without removing itself is dropped.
				if (IsDestroyed(entry.Observer))
				{
					m_Entries.Remove(entry);
					continue;
				}
				// A corner tap is claimed by the home button at priority 1000, which swallows, so
				// the title scene at 0 is never asked.
				if (entry.Observer.OnTouchBegan(touch))
				{
					claims.Add(entry.Observer);
					if (entry.SwallowsTouches)
						break;
				}
			}
		}

		static bool IsDestroyed(ISingleTouchObserver observer)
		{
			var unityObject = observer as UnityEngine.Object;
			// Only a Unity object whose reference is set but compares false counts as destroyed;
			// plain C# observers never do.
			return !ReferenceEquals(unityObject, null) && !unityObject;
		}
	}
}
