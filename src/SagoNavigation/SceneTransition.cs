using System.Collections;
using UnityEngine;

namespace SagoNavigation
{
	public abstract class SceneTransition : MonoBehaviour
	{
		// Run by the navigator: isOut covers the old scene before the load, !isOut uncovers the new one.
		public abstract IEnumerator Run(bool isOut);
	}
}
