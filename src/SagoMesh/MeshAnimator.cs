/*
 * Reads the animation from the source component on every access, so a changed source takes effect
 * at once. Update adds the frame time and steps one frame per 1/Framerate interval, wrapping past
 * the last frame to 0.
 */
using UnityEngine;

namespace SagoMesh
{
	// Loops its source's animation (the IMeshAnimatorSource on this object) from Start.
	public class MeshAnimator : MonoBehaviour
	{
		int mCurrentFrame;
		bool mIsPlaying;
		float mTime;

		MeshAnimation Animation
		{
			get
			{
				IMeshAnimatorSource source = GetComponent<IMeshAnimatorSource>();
				return source != null ? source.Animation : null;
			}
		}

		public void Play()
		{
			if (!Animation || Animation.Frames.Length == 0)
			{
				return;
			}
			mIsPlaying = true;
			mTime = 0;
			ShowFrame(0);
		}

		void Start()
		{
			Play();
		}

		void Update()
		{
			MeshAnimation animation = Animation;
			if (!mIsPlaying || !animation || animation.Frames.Length == 0)
			{
				return;
			}
			mTime += Time.deltaTime;
			// At 24 fps a 0.1 s frame steps twice and carries about 0.0167 s over.
			while (mTime >= 1f / animation.Framerate)
			{
				mTime -= 1f / animation.Framerate;
				ShowFrame((mCurrentFrame + 1) % animation.Frames.Length);
			}
		}

		void ShowFrame(int frame)
		{
			mCurrentFrame = frame;
			Mesh mesh = Animation.Frames[frame];
			MeshFilter filter = GetComponent<MeshFilter>();
			if (mesh && filter)
			{
				filter.sharedMesh = mesh;
			}
		}
	}
}
