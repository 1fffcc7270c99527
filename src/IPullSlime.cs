/*
 * Exposes slime anchor Transforms as a List, whose contents callers can still change.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IPullSlime {
	List<Transform> SlimeAnchorList { get; }
}
