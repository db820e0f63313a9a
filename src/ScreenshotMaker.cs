/*
 * Camera component that, when the modifier and key are pressed, renders the camera offscreen at
 * each configured size whose platform is selected. It renders in portrait, landscape or both, and
 * writes PNGs to a Screenshots folder under Application.dataPath. TakeScreenshots starts one
 * coroutine per orientation. Each coroutine requests the resolution, waits for the end of the
 * frame, renders into a RenderTexture, reads it back into a Texture2D and saves it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

public class ScreenshotMaker : MonoBehaviour
{
	[Flags]
	[Serializable]
	enum PlatformScreens { iOS = 1, Android = 2 }

	[Serializable]
	struct ScreenshotInfo
	{
		public string NamePrefix;
		public int Width;
		public int Height;
		public PlatformScreens Platform;
		public bool Portrait;
		public bool Landscape;
	}

	[SerializeField]
	private PlatformScreens m_takeForPlatforms;

	[SerializeField]
	private ScreenshotInfo[] m_screenshotInfo;

	private Camera m_sourceCamera;

	private bool m_isTakingScreenshots;

	[HeaderAttribute ("Key Combination")]
	[SerializeField]
	private KeyCode m_keyModifier = KeyCode.LeftAlt;
	[SerializeField]
	private KeyCode m_key = KeyCode.S;

	private static int kScreenshotCount = 0;

	void Awake()
	{
		m_sourceCamera = this.GetComponent<Camera>();
		if (m_sourceCamera == null)
		{
			Debug.LogError("There is no camera attached to this gameobject!");
		}

		m_isTakingScreenshots = false;
	}

	void Update()
	{
		if (!m_isTakingScreenshots && Input.GetKey(m_keyModifier) && Input.GetKeyDown(m_key))
		{
			TakeScreenshots();
		}
	}

	private void TakeScreenshots()
	{
		m_isTakingScreenshots = true;

		for (int i = 0; i < m_screenshotInfo.Length; i ++)
		{
			Debug.Log("Taking Screenshot " + (i+1) +"/" +m_screenshotInfo.Length);
			ScreenshotInfo sInfo = m_screenshotInfo[i];
			
			// With iOS|Android selected (3) and an Android entry (2), 3 & 2 = 2, so the entry is
			// taken.
			if ((m_takeForPlatforms & sInfo.Platform) != 0)
			{
				if (sInfo.Portrait)
				{
					StartCoroutine(TakeScreenshot(sInfo, false));
				}
				
				if (sInfo.Landscape)
				{
					StartCoroutine(TakeScreenshot(sInfo, true));
				}
			}
		}

		// The coroutines resume only after WaitForEndOfFrame, so the increment below happens
		// before any file name is built; the first batch's names end in 1.
		m_isTakingScreenshots = false;
		kScreenshotCount ++;
	}

	private IEnumerator TakeScreenshot(ScreenshotInfo sInfo, bool isLandscape = false)
	{
		// sInfo is a struct copy, so swapping 1080x1920 to 1920x1080 leaves the array entry
		// unchanged.
		if (isLandscape)
		{
			int temp = sInfo.Width;
			sInfo.Width = sInfo.Height;
			sInfo.Height = temp;
		}

		Texture2D screenTex = new Texture2D(sInfo.Width, sInfo.Height, TextureFormat.RGB24, false);
		RenderTexture renderTex = new RenderTexture(screenTex.width, screenTex.height, 24);
		
		Screen.SetResolution(sInfo.Width, sInfo.Height, true);
		
		yield return new WaitForEndOfFrame();
		
		m_sourceCamera.targetTexture = renderTex;
		m_sourceCamera.Render();
		m_sourceCamera.targetTexture = null;

		// ReadPixels copies from the active RenderTexture, so it must be set first and cleared
		// afterwards.
		RenderTexture.active = renderTex;
		screenTex.ReadPixels(new Rect(0, 0, screenTex.width, screenTex.height), 0, 0, false);
		screenTex.Apply();
		RenderTexture.active = null;
		Destroy(renderTex);

		SaveScreenshot(sInfo, screenTex);
		Destroy(screenTex);
	}

	private void SaveScreenshot(ScreenshotInfo sInfo, Texture2D screenTex)
	{
		// Prefix "Phone" in landscape 1920x1080 on the first batch gives "Phone_1920_1080_1.png".
		string fileName = string.Format("Screenshots\\{0}_{1}_{2}_{3}.png", sInfo.NamePrefix, sInfo.Width, sInfo.Height, kScreenshotCount);
		string path = Path.Combine(Application.dataPath, fileName);
		if (File.Exists(path))
		{
			File.Delete(path);
		}
		File.WriteAllBytes(path, screenTex.EncodeToPNG());
	}
}
