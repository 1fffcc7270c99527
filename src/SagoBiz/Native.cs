using UnityEngine;

namespace SagoBiz
{
	// The device side of the controller.
	public class Native
	{
		// The Android API level of the device.
		public int OperatingSystemVersion
		{
			get { return new AndroidJavaClass("android.os.Build$VERSION").GetStatic<int>("SDK_INT"); }
		}
	}
}
