/*
 * Create makes a bare object for it; Run ends without yielding, so the navigator spends no frame
 * on either side.
 */
using System.Collections;
using UnityEngine;

namespace SagoNavigation
{
	// A transition that completes at once.
	public class EmptyTransition : SceneTransition
	{
		public static EmptyTransition Create()
		{
			return new GameObject("EmptyTransition").AddComponent<EmptyTransition>();
		}

		public override IEnumerator Run(bool isOut)
		{
			yield break;
		}
	}
}
