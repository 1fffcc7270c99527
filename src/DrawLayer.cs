/*
 * A MonoBehaviour whose Start and Update are both empty, adding no behaviour.
 */
using UnityEngine;

public class DrawLayer : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
