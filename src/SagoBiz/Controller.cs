using UnityEngine;

namespace SagoBiz
{
	public class Controller : MonoBehaviour
	{
		Native m_Native;

		// The live controller, if one has woken; never created on demand.
		public static Controller Instance { get; private set; }

		public Native Native
		{
			get
			{
				m_Native = m_Native ?? new Native();
				return m_Native;
			}
		}

		void Awake()
		{
			Instance = this;
		}
	}
}
