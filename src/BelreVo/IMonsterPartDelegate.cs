/*
 * A single callback taking a MonsterPart, with the same signature as the frame callback in
 * IMonsterAnimatorDelegate.
 */
namespace BelreVo {
	public interface IMonsterPartDelegate
	{
		void OnMonsterPartFrame(MonsterPart part);
	}
}
