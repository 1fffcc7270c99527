// Stand-in for the Unity engine: the Android device. Answers the Java members the game uses from EngineHost
// settings, records every call in EngineHost.AndroidCalls, and throws for anything else.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string m_ClassName;

		/// <summary>
		/// The arguments are ignored in this stub; Unity passes them to the Java constructor.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args)
		{
			m_ClassName = className;
		}

		public override string ToString()
		{
			return m_ClassName;
		}

		/// <summary>
		/// Empty in this stub, while Unity's Dispose releases the reference to the Java object.
		/// </summary>
		public void Dispose() { }

		public void Call(string methodName, params object[] args)
		{
			Invoke(methodName, args);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return (ReturnType)Invoke(methodName, args);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return (FieldType)Invoke(fieldName, null);
		}

		object Invoke(string member, object[] args)
		{
			EngineHost.AndroidCalls.Add(m_ClassName + "." + member + (args == null ? "" : "(" + string.Join(", ", args) + ")"));
			switch (m_ClassName + "." + member)
			{
				case "android.opengl.GLES10.glGetString":
					return EngineHost.AndroidGLRenderer;
				case "android.os.Build$VERSION.SDK_INT":
					return EngineHost.AndroidOSVersion;
				case "com.unity3d.player.UnityPlayer.currentActivity":
					return new AndroidJavaObject("android.app.Activity");
				case "android.unity.plugin.SaveScreenshot.instance":
					return new AndroidJavaObject("android.unity.plugin.SaveScreenshot");
				case "android.unity.plugin.SaveScreenshot.SaveImage":
					return null;
			}
			throw new Exception("java.lang.NoSuchMethodError: no member " + member + " in class " + m_ClassName);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
