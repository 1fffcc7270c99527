/*
 * Callbacks that receive the MonsterAssetLoader whose load queue emptied or was refreshed.
 */
using BelreVo;

namespace BelreVo {
	public interface IMonsterAssetLoaderDelegate {
		void OnMonsterLoadQueueEmpty(MonsterAssetLoader loader);
		void OnMonsterLoadQueueRefreshed(MonsterAssetLoader loader);
	}
}
