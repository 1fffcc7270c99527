/*
 * Drives one pooled bubble: Initialize gives it a random spin about z, a uniform scale between 1
 * and mMaxScale, a per-frame shrink rate and zero velocity. Each frame the velocity is damped,
 * applied to x and y only, and the scale shrinks. Once the scale falls under 0.01 the bubble
 * resets its scale and deactivates itself, which frees it for reuse.
 */
using UnityEngine;

public class Bubble : MonoBehaviour
{
	public Vector3 mVelocity;
	
	public float mMaxScale;
	private float mDecayRate;

	void Start ()
	{
	
	}

	public void Initialize ()
	{
		gameObject.transform.rotation = RandomRotation();
		gameObject.transform.localScale = RandomScale();
		
		// The int overload of Random.Range excludes 6, so the rate is 0.03, 0.04 or 0.05 per
		// frame; a bubble of scale 4 at 0.04 vanishes after 100 frames.
		mDecayRate = UnityEngine.Random.Range(3, 6) / 100.0f;
		
		mVelocity = Vector3.zero;
	}
	
	void Update ()
	{
		UpdateVelocity();
		UpdatePosition();
		UpdateScale();
	}
	
	private void UpdateVelocity ()
	{
		// Damping runs before the move, so the first frame already travels only 0.3 of the
		// assigned velocity: 10 becomes 3, then 0.9.
		mVelocity = mVelocity * 0.3f;
	}
	
	private void UpdateScale ()
	{
		gameObject.transform.localScale = gameObject.transform.localScale - (new Vector3(mDecayRate, mDecayRate, mDecayRate));
		
		if (gameObject.transform.localScale.x < 0.01)
		{
			// Deactivation is what lets BubbleManager's ActivateBubble hand this object out again.
			gameObject.transform.localScale = new Vector3(1, 1, 1);
			gameObject.SetActive(false);
		}
	}
	
	private void UpdatePosition ()
	{
		gameObject.transform.position += new Vector3(mVelocity.x, mVelocity.y, 0.0f);
	}
	
	private Vector3 RandomScale ()
	{
		float f = UnityEngine.Random.Range(1, mMaxScale);
		return new Vector3(f, f, f);
	}
	
	private Quaternion RandomRotation ()
	{
		float degree = UnityEngine.Random.Range(1f, 360f);
		return Quaternion.Euler(1, 1, degree);
	}
}
