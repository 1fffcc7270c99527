/*
 * Supplies a MeshAnimation through a read-only Animation property.
 */
using UnityEngine;

namespace SagoMesh
{
	public interface IMeshAnimatorSource {
		MeshAnimation Animation { get; }
	}
}
