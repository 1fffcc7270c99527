/*
 * Answers whether a MonsterFacePartDragger may animate the monster or set a look target, and
 * receives the face parts it grabbed or removed.
 */
namespace BelreVo {
	public interface IMonsterFacePartDraggerDelegate
	{
		bool FacePartDraggerCanAnimateMonster(MonsterFacePartDragger facePartDragger);
		bool FacePartDraggerCanSetLookTarget(MonsterFacePartDragger facePartDragger);
		void FacePartDraggerDidGrabPart(MonsterFacePartDragger facePartDragger, MonsterFacePart part);
		void FacePartDraggerDidRemovePart(MonsterFacePartDragger facePartDragger, MonsterFacePart part);
	}
}
