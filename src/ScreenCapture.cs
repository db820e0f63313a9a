using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Saves screenshots as PNG files, either within the call or later in the frame, depending on the
/// capture method.
/// </summary>
public class ScreenCapture : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance draws from one counter and each temporary capture gets a distinct
    /// file name.
    /// </summary>
    private static int tempFileCount = 0;

    /// <summary>
    /// Destroys the texture after writing, so callers must not use it after this call.
    /// </summary>
    public void SaveTexture2DToDisk(Texture2D texture, string filePath)
    {
        // Save the texture...
        var bytes = texture.EncodeToPNG();
        File.WriteAllBytes(filePath, bytes);

        Object.DestroyObject(texture);
    }

    /// <summary>
    /// Sync methods capture and write before returning. Async methods return first and write the
    /// file later.
    /// </summary>
    public void SaveScreenshot(EnumCaptureMethod method, string filePath)
    {
        Texture2D tex = null;

        if(method == EnumCaptureMethod.AppCapture_Sync ||
            method == EnumCaptureMethod.ReadPixels_Sync ||
            method == EnumCaptureMethod.RenderToTexture_Sync)
        {
            tex = GetScreenshot(method);
            SaveTexture2DToDisk(tex, filePath);
        }
        else if (method == EnumCaptureMethod.AppCapture_Async)
        {
            Application.CaptureScreenshot(filePath);
        }
        else if(method == EnumCaptureMethod.RenderToTexture_Async)
        {
            StartCoroutine(RenderToTexAsync(filePath));
        }
        else if (method == EnumCaptureMethod.ReadPixels_Async)
        {
            StartCoroutine(ReadPixelsAsync(filePath));
        }

        tex = null;
    }

    private IEnumerator ReadPixelsAsync(string filePath)
    {
        // Reading the screen only gives the finished image once the frame has rendered, so capture
        // waits for the end of the frame.
        yield return new WaitForEndOfFrame();

        // Create a texture the size of the screen, RGB24 format
        int width = Screen.width;
        int height = Screen.height;
        var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Read screen contents into the texture
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);

        // Puts off PNG encoding and the disk write to the next frame, so the capture frame does
        // not pay for them as well.
        yield return null;

        // Encode texture into PNG
        var bytes = tex.EncodeToPNG();
        File.WriteAllBytes(filePath, bytes);
        Object.DestroyObject(tex);
    }

    IEnumerator RenderToTexAsync(string filePath)
    {
        // Waits until rendering has finished for this frame before the cameras are rendered again
        // into the texture.
        yield return new WaitForEndOfFrame();

        // Create a Render Texture with depth buffer
        RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);

        // Create a texture the size of the screen, RGB24 format
        int width = Screen.width;
        int height = Screen.height;
        var tex = new Texture2D(width, height, TextureFormat.RGB24, false);

        // Render the camera's view.
        foreach (Camera cam in Camera.allCameras)
        {
            cam.targetTexture = rt;

            cam.Render();

            // Clearing the target sends the camera back to the screen for normal rendering.
            cam.targetTexture = null;
        }

        // Read screen contents into the texture
        RenderTexture.active = rt;
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        Camera.main.targetTexture = null;
        RenderTexture.active = null; // added to avoid errors 

        Destroy(rt);

        yield return null;

        // Encode texture into PNG
        var bytes = tex.EncodeToPNG();
        File.WriteAllBytes(filePath, bytes);
        Object.DestroyObject(tex);
    }

    /// <summary>
    /// Returns null for any method without a case here, such as the async ones, which write their
    /// file later.
    /// </summary>
    public Texture2D GetScreenshot(EnumCaptureMethod method)
    {
        Texture2D screenshot = null;
        switch (method)
        {
            case EnumCaptureMethod.AppCapture_Sync:
                // The counter goes up on every call, so earlier temporary files are not
                // overwritten.
                string temp = Path.Combine(Application.persistentDataPath, "screenshot" + tempFileCount + ".png");
                tempFileCount++;
                Application.CaptureScreenshot(temp);
                // File URLs use forward slashes, so platform separators are replaced.
                WWW www = new WWW("file://" + temp.Replace(
                    System.IO.Path.DirectorySeparatorChar.ToString(), "/"));
                screenshot = www.texture;
                break;

            case EnumCaptureMethod.ReadPixels_Sync:
                // Create a texture the size of the screen, RGB24 format
                int width = Screen.width;
                int height = Screen.height;
                screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
                // Read screen contents into the texture
                screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
                break;
            case EnumCaptureMethod.RenderToTexture_Sync:
                // Create a Render Texture with depth buffer
                RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);

                // Create a texture the size of the screen, RGB24 format
                width = Screen.width;
                height = Screen.height;
                screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);

                // Render the camera's view.
                foreach (Camera cam in Camera.allCameras)
                {
                    cam.targetTexture = rt;

                    cam.Render();

                    cam.targetTexture = null;
                }

                // Read screen contents into the texture
                RenderTexture.active = rt;
                screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
                Camera.main.targetTexture = null;
                RenderTexture.active = null; // added to avoid errors 

                Destroy(rt);
                break;

            default:
                break;
        }
        return screenshot;
    }
}
