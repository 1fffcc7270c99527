/*
 * Callbacks for a monster part's frame and for a monster's completed state.
 */
namespace BelreVo {
	public interface IMonsterAnimatorDelegate {
		void OnMonsterPartFrame(MonsterPart part);
		void OnMonsterStateComplete(Monster monster);
	}
}
