/*
 * Callback that receives the Texture2D holding a rendered accessory scene.
 */
using UnityEngine;

public interface IAccessorySceneRenderingCameraDelegate
{
	void SceneRendered(Texture2D tex);
}
