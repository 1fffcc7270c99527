/*
 * Holds a DrawSurface reference for other code to reach; its Unity callbacks do nothing.
 */
using UnityEngine;

public class DrawCanvas : MonoBehaviour
{
	public DrawSurface mDrawSurface;
	
	void Start ()
	{
	}
	
	void Update ()
	{
	}
}
