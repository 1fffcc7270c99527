/*
 * Plays a random clip for a monster part event, at volume 0.5 by default. Start collects one
 * SoundEffect per child in child order, and each States value indexes the child at its position;
 * an index past the end of the list throws ArgumentOutOfRangeException.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BelreVo {
	public class MonsterPartSoundController : MonoBehaviour {
		public enum States
		{
			Drop,
			Pop,
			Sink,
		};

		private List<SoundEffect> mEffects;

		public List<SoundEffect> Effects {
			get { mEffects = (mEffects == null) ? new List<SoundEffect>() : mEffects; return mEffects; }
		}

		public void Play(States state) {
			Play(state, 0.5f);
		}

		public void Play(States state, float volume) {
			Effects[(int)state].PlayRandom(volume);
		}
		
		// -------------------------------------------------------
		// Protected
		// -------------------------------------------------------

		void Start() {
			InitEffects();
		}

		void InitEffects() {
			foreach (Transform child in transform) {
				SoundEffect se = child.GetComponent<SoundEffect>();
				Effects.Add(se);
			}

		}

	}
}
