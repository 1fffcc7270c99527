/*
 * Gives ligament segments their own component type without adding any behaviour.
 */
using UnityEngine;

namespace BelreVo {
    public class MonsterLigamentSegment : SlimeLineSegment {}
}
