/*
 * In Halloween mode, ends the title's child gradient at the Halloween background color and swaps
 * the child mesh animation to HalloweenArt; otherwise it leaves both alone.
 */
using UnityEngine;
using SagoApp;
using SagoMesh;

public class HalloweenTitleArt : MonoBehaviour
{
	[SerializeField]
	public MeshAnimation HalloweenArt;
	
	void Start () 
	{
		if (GameManager.Instance.IsHalloweenMode)
		{
			var gradient = GetComponentInChildren<Gradient>();
			gradient.From = new Color32(52, 73, 90, 255);
			gradient.To = Halloween.HalloweenBGColor;
			
			var meshAnimationSource = GetComponentInChildren<MeshAnimationSource>();
			meshAnimationSource.Animation = HalloweenArt;
		}	
	}
}
