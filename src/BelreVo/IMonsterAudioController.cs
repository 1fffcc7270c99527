/*
 * Callback that receives the MonsterAudioController state whose sound has completed.
 */
using UnityEngine;

namespace BelreVo {
	public interface IMonsterAudioController {
		void OnSoundComplete(MonsterAudioController.States state);
	}
}
