/*
 * Hands out pooled ball and line objects by moving children named "Ball" and "Line" out of the
 * "Balls" and "Lines" holders, and takes them back by moving them into those holders again. An
 * object is free only while it is a child of its holder, so the Get methods return null once none
 * are left there. The holder transforms are looked up on first use and cached.
 */
using UnityEngine;

public class SlimeLayerPartsPool : MonoBehaviour 
{
	protected Transform mBalls;
	protected Transform mLines;
	protected Transform mTransform;

	public GameObject GetBall(Vector3 position, Transform parent) 
	{
		// Find takes the first child with this name. Once that child is moved to another parent,
		// it is no longer found here.
		var obj = Balls.Find("Ball");
		if (obj) {
			obj.parent = parent;
			obj.position = position;
			return obj.gameObject;
		}
		return null;
	}

	public GameObject GetLine(Vector3 position, Transform parent) 
	{
		var obj = Lines.Find("Line");
		if (obj) {
			obj.parent = parent;
			obj.position = position;
			return obj.gameObject;
		}
		return null;
	}

	public void PutBall(Transform ball) 
	{
		if (ball) ball.parent = Balls;
	}

	public void PutLine(Transform line) 
	{
		if (line) line.parent = Lines;	
	}

	public Transform Balls { get { mBalls = mBalls ? mBalls : Transform.Find("Balls"); return mBalls; } }
	public Transform Lines { get { mLines = mLines ? mLines : Transform.Find("Lines"); return mLines; } }
	public Transform Transform { get { mTransform = mTransform ? mTransform : transform; return mTransform; } }

}
