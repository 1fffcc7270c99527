/*
 * Fades the alpha of this object's mesh material from From to To over Duration seconds with a
 * cubic ease-in-out once StartFade is set, then reports To to Delegate and resets to the default
 * one-second fade from 1 to 0.
 */
using UnityEngine;

[RequireComponent (typeof (MeshRenderer))]
public class Fade : MonoBehaviour
{

	public float Duration { get; set; }
	public float From { get; set; }
	public float To { get; set; }
	public bool StartFade { get; set; }
	public IFadeDelegate Delegate { get; set; }

	private float Elapsed { get; set; }
	
	void Start () 
	{
		Reset();
	}
	
	void Update () 
	{
		if (!StartFade)
			return;
	
		// Delegate must be set before StartFade, or completion fails here.
		if (Elapsed > Duration)
		{
			Delegate.OnFadeComplete(To);
			Reset();
			return;
		}
		
		var material = GetComponent<MeshRenderer>().material;
		var color = material.color;
		color.a = From;
		material.color = color;
		
		Elapsed += Time.deltaTime;
		color.a = CubicEaseInOut(Elapsed, From, To - From, Duration);
		material.color = color;
	}

	void Reset()
	{
		StartFade = false;
		Duration = 1f;
		From = 1f;
		To = 0f;
		Elapsed = 0f;
	}
	
	public static float CubicEaseInOut(float t,float b , float c, float d) 
	{
		// t is measured in half-durations; e.g. d=1, t=0.25 gives t=0.5 and c/2*0.125+b.
		if ((t/=d/2) < 1) return c/2*t*t*t + b;
		return c/2*((t-=2)*t*t + 2) + b;
	}
}
