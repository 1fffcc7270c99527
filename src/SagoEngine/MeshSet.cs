using System.Collections.Generic;
using UnityEngine;

namespace SagoEngine
{
	public class MeshSet : MonoBehaviour
	{
		public delegate void Block(MeshSetElement element);

		List<MeshSetElement> mElements;

		public MeshSetElement ActiveElement { get; private set; }

		// The direct children that carry a MeshSetElement, read on first use: the component is often
		// added at runtime, to inactive objects whose Awake has not run.
		List<MeshSetElement> Elements
		{
			get
			{
				if (mElements == null)
				{
					mElements = new List<MeshSetElement>();
					foreach (Transform child in transform)
					{
						MeshSetElement element = child.GetComponent<MeshSetElement>();
						if (element != null)
						{
							mElements.Add(element);
						}
					}
				}
				return mElements;
			}
		}

		// Shows the named element and hides the others itself, then calls deactivate on each other
		// element and activate on the named one last (it may start an animation that re-enters).
		// An unknown name hides every element and leaves ActiveElement null.
		public void Activate(string name, Block activate, Block deactivate)
		{
			MeshSetElement active = Find(name);
			ActiveElement = active;
			foreach (MeshSetElement element in Elements)
			{
				if (element != active)
				{
					element.gameObject.SetActive(false);
					if (deactivate != null)
					{
						deactivate(element);
					}
				}
			}
			if (active != null)
			{
				active.gameObject.SetActive(true);
				if (activate != null)
				{
					activate(active);
				}
			}
		}

		public void Activate(string name, Block activate)
		{
			Activate(name, activate, null);
		}

		public MeshSetElement Find(string name)
		{
			foreach (MeshSetElement element in Elements)
			{
				if (element.gameObject.name == name)
				{
					return element;
				}
			}
			return null;
		}
	}
}
