using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Renders its own camera into a texture for the end screen and for sharing.
/// </summary>
[RequireComponent(typeof(Camera))]
public class ScreenshotCamera : MonoBehaviour
{
	Camera m_camera;

	void Awake()
	{
		m_camera = GetComponent<Camera>();
	}

	/// <summary>
	/// After the delay, hands on the camera's picture when takeScreenshot is set, else null (a
	/// single-player round too short to offer a continue is not worth a picture).
	/// </summary>
	public IEnumerator TakeScreenshot(Action<Texture2D> callback, bool takeScreenshot, float delay)
	{
		yield return new WaitForSeconds(delay);

		if (!takeScreenshot)
		{
			callback(null);
			yield break;
		}

		// Waits for the frame to be rendered before rendering the camera again into the texture.
		yield return new WaitForEndOfFrame();

		int width = Screen.width;
		int height = Screen.height;
		RenderTexture renderTexture = new RenderTexture(width, height, 24);
		Texture2D screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);

		m_camera.targetTexture = renderTexture;
		m_camera.Render();
		RenderTexture.active = renderTexture;
		screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		screenshot.Apply();
		m_camera.targetTexture = null;
		RenderTexture.active = null;
		Destroy(renderTexture);

		callback(screenshot);
	}
}
