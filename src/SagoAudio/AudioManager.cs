using UnityEngine;

namespace SagoAudio
{
	public class AudioManager : MonoBehaviour
	{
		static AudioManager s_Instance;
		static AudioManagerState s_State;

		float m_Volume = 1;

		// Created on first use; not again once the application quits.
		public static AudioManager Instance
		{
			get
			{
				if (!s_Instance && s_State != AudioManagerState.Quit)
				{
					var obj = new GameObject("AudioManager");
					DontDestroyOnLoad(obj);
					s_Instance = obj.AddComponent<AudioManager>();
				}
				return s_Instance;
			}
		}

		// The stored master level, applied to the listener when set.
		public float Volume
		{
			get { return m_Volume; }
			set
			{
				m_Volume = value;
				AudioListener.volume = value;
			}
		}

		void OnApplicationQuit()
		{
			s_State = AudioManagerState.Quit;
		}
	}
}
