/*
 * Tints the fade transition's material with the Halloween background color in Halloween mode,
 * otherwise with a fixed default color.
 */
using UnityEngine;
using SagoNavigation;

public class HalloweenTransitionColor : MonoBehaviour
{
	void Awake ()
	{
		var transition = GetComponent<FadeTransition>();
		transition.Material.color = GameManager.Instance.IsHalloweenMode ? Halloween.HalloweenBGColor : new Color32(220, 235, 195, 255);
	}	
}
