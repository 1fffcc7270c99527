using UnityEngine;
using System.IO;
using System;

public class Screenshot : MonoBehaviour
{
    private static AndroidJavaObject screenshotPlugin;
    private static AndroidJavaObject currentActivity;

	public static void LoadImageFromPhotoRoll(string gameObjectName)
	{
		Debug.Log("Disabled");
		return;
    }

    public static void SaveScreenshot(RenderTexture renderTexture)
    {
        // store file
        DateTime date = DateTime.Now;
        string photoID = date.Year + "-" + date.Month + "-" + date.Day + "-" + date.Hour + "-" + date.Minute + "-" + date.Second + "-" + date.Millisecond;
        string photo = Application.persistentDataPath + "/photo" + photoID + ".png";
        Debug.Log("Storing photo: " + photo);

        // Scoped with 'using' so the resources can be freed. We need to free up
        // resources because we were getting crashes on the iPad after a few saves
        // This was likely for native memory
        using (AndroidJavaClass javaClass = new AndroidJavaClass("android.unity.plugin.SaveScreenshot"))
        {
           screenshotPlugin = javaClass.CallStatic<AndroidJavaObject>("instance");
        }

        // ReadPixels copies from the active render texture, so it must be set first.
        RenderTexture.active = renderTexture;
        int width = renderTexture.width;
        int height = renderTexture.height;
        // RGB24 drops alpha before the PNG is encoded.
        Texture2D image = new Texture2D(width, height, TextureFormat.RGB24, false);
        image.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        
        byte[] bytes = image.EncodeToPNG();
        Destroy(image);
        
        File.WriteAllBytes(photo, bytes);

        using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
           currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }
        object[] parameters = new object[2];
		parameters[0] = photo;
		parameters[1] = currentActivity;

		// The Java side receives the file path and the current activity, in that order.
		screenshotPlugin.Call("SaveImage", parameters);
    }

    public static void SaveScreenshot(Texture2D texture)
    {
        // store file
        DateTime date = DateTime.Now;
        string photoID = date.Year + "-" + date.Month + "-" + date.Day + "-" + date.Hour + "-" + date.Minute + "-" + date.Second + "-" + date.Millisecond;
        string photo = Application.persistentDataPath + "/photo" + photoID + ".png";
        Debug.Log("Storing photo: " + photo);

        // Scoped with 'using' so the resources can be freed. We need to free up
        // resources because we were getting crashes on the iPad after a few saves
        // This was likely for native memory
        using (AndroidJavaClass javaClass = new AndroidJavaClass("android.unity.plugin.SaveScreenshot"))
        {
           screenshotPlugin = javaClass.CallStatic<AndroidJavaObject>("instance");
        }

        // The texture is encoded as it is, with no read from a render target.
        byte[] bytes = texture.EncodeToPNG();
        
        File.WriteAllBytes(photo, bytes);

        using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
           currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }
        object[] parameters = new object[2];
		parameters[0] = photo;
		parameters[1] = currentActivity;

		screenshotPlugin.Call("SaveImage", parameters);
    }
}
