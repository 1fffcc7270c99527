// Stand-in for the Unity engine: coroutines and the instructions they yield.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	// Done from the frame after it was made.
	public class AsyncOperation : YieldInstruction
	{
		readonly int m_DoneFrame = EngineHost.s_Frame + 1;

		internal AsyncOperation()
		{
		}

		/// <summary>
		/// isDone turns true one frame after the operation is created, whatever work it stands for;
		/// in Unity it turns true only when the operation has actually finished.
		/// </summary>
		public bool isDone { get { return EngineHost.s_Frame >= m_DoneFrame; } }
	}

	public sealed class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;

		public Object asset { get { return m_Asset; } }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour m_Owner;
		readonly IEnumerator m_Routine;
		readonly List<Coroutine> m_Waiters = new List<Coroutine>();
		object m_Wait;
		double m_ResumeTime;
		int m_YieldFrame;
		internal bool m_Done;
		internal bool m_Stopped;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Routine = routine;
		}

		// Whether the frame loop resumes it now: never in the frame it yielded; a nested coroutine wakes it itself.
		internal bool Ready
		{
			get
			{
				if (m_Done || m_Stopped || EngineHost.s_Frame <= m_YieldFrame || m_Wait is Coroutine)
				{
					return false;
				}
				if (m_Wait is WaitForSeconds)
				{
					return Time.s_Time >= m_ResumeTime - 1e-5;
				}
				return !(m_Wait is AsyncOperation) || ((AsyncOperation)m_Wait).isDone;
			}
		}

		internal void Resume()
		{
			m_Wait = null;
			bool more;
			try
			{
				more = m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e, "coroutine of " + m_Owner.GetType().Name);
				more = false;
			}
			if (m_Stopped)
			{
				return;
			}
			if (!more)
			{
				m_Done = true;
				m_Owner.m_Coroutines.Remove(this);
				// Whoever yielded this coroutine goes on at once.
				foreach (Coroutine waiter in m_Waiters)
				{
					if (!waiter.m_Stopped)
					{
						waiter.Resume();
					}
				}
				return;
			}
			m_YieldFrame = EngineHost.s_Frame;
			m_Wait = m_Routine.Current;
			var nested = m_Wait as Coroutine;
			if (nested != null && !nested.m_Done)
			{
				nested.m_Waiters.Add(this);
			}
			else if (nested != null)
			{
				m_Wait = null;
			}
			else if (m_Wait is WaitForSeconds)
			{
				m_ResumeTime = Time.s_Time + ((WaitForSeconds)m_Wait).m_Seconds;
			}
		}
	}
}
