using UnityEngine;

namespace SagoEngine
{
	public class MeshAnimator : MonoBehaviour
	{
		[SerializeField]
		public MeshAnimationAsset m_Animation;

		// The asset's path; its file name is the key asset packs match (MonsterSubPart).
		[SerializeField]
		public string m_AnimationAssetPath = "";

		// Extra passes after the first one; 0 plays once.
		[SerializeField]
		public int Loop;

		int mCurrentFrame;
		bool mIsPlaying;
		float mTime;
		int mLoopCount;
		// Play and Jump report their frame on the next Update, once the caller has set its state.
		bool mFramePending;

		public MeshAnimationAsset Animation
		{
			get { return m_Animation; }
			set
			{
				m_Animation = value;
				if (!value)
				{
					mIsPlaying = false;
				}
				mCurrentFrame = Mathf.Clamp(mCurrentFrame, 0, LastFrame);
			}
		}

		public string AnimationAssetPath { get { return m_AnimationAssetPath; } }

		public int CurrentFrame { get { return mCurrentFrame; } }

		public IMeshAnimatorDelegate Delegate { get; set; }

		public bool IsLoaded { get { return m_Animation != null; } }

		public bool IsPlaying { get { return mIsPlaying; } }

		public int LastFrame { get { return m_Animation && m_Animation.Frames.Length > 0 ? m_Animation.Frames.Length - 1 : 0; } }

		public void Play()
		{
			Play(0);
		}

		public void Play(int frame)
		{
			if (!m_Animation)
			{
				return;
			}
			mIsPlaying = true;
			mTime = 0;
			mLoopCount = 0;
			SetFrame(frame);
			mFramePending = true;
			if (Delegate != null)
			{
				Delegate.OnMeshAnimatorPlay(this);
			}
		}

		public void Jump(int frame)
		{
			if (!m_Animation)
			{
				return;
			}
			mIsPlaying = false;
			SetFrame(frame);
			mFramePending = true;
		}

		public void Stop()
		{
			if (!mIsPlaying)
			{
				return;
			}
			mIsPlaying = false;
			if (Delegate != null)
			{
				Delegate.OnMeshAnimatorStop(this);
			}
		}

		void Update()
		{
			if (mFramePending)
			{
				mFramePending = false;
				if (Delegate != null)
				{
					Delegate.OnMeshAnimatorFrame(this);
				}
			}
			// A callback that played or jumped again holds the new frame until its report.
			if (!mIsPlaying || mFramePending)
			{
				return;
			}
			mTime += Time.deltaTime;
			// One step per elapsed frame interval, each reported; a callback that calls Play resets
			// mTime and one that calls Jump/Stop clears mIsPlaying, which ends the loop.
			while (mIsPlaying && mTime >= 1f / m_Animation.Framerate)
			{
				mTime -= 1f / m_Animation.Framerate;
				if (mCurrentFrame < LastFrame)
				{
					ShowFrame(mCurrentFrame + 1);
				}
				else if (mLoopCount < Loop)
				{
					mLoopCount++;
					ShowFrame(0);
				}
				else
				{
					Stop();
				}
			}
		}

		void ShowFrame(int frame)
		{
			SetFrame(frame);
			if (Delegate != null)
			{
				Delegate.OnMeshAnimatorFrame(this);
			}
		}

		void SetFrame(int frame)
		{
			mCurrentFrame = Mathf.Clamp(frame, 0, LastFrame);
			Mesh mesh = mCurrentFrame < m_Animation.Frames.Length ? m_Animation.Frames[mCurrentFrame] : null;
			MeshFilter filter = GetComponent<MeshFilter>();
			if (mesh && filter)
			{
				filter.sharedMesh = mesh;
			}
		}
	}
}
