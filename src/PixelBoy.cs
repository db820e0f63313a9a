/*
 * Pixelates the camera image by copying each frame into a small texture that is w pixels wide,
 * with a height that keeps the screen's aspect, and then stretching it back with point filtering.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/PixelBoy")]
public class PixelBoy : MonoBehaviour
{
    public int w = 720;
    int h;
  
    protected void Start()
    {
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }
    }

    void Update()
    {
        float aspectRatio = (float)Camera.main.pixelHeight / (float)Camera.main.pixelWidth;
        // For a 1920x1080 view with w at 720, h is round(720 × 0.5625) = 405.
        h = Mathf.RoundToInt(w * aspectRatio);
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        source.filterMode = FilterMode.Point;
        RenderTexture buffer = RenderTexture.GetTemporary(w, h, -1);
        buffer.filterMode = FilterMode.Point;
        Graphics.Blit(source, buffer);
        Graphics.Blit(buffer, destination);
        RenderTexture.ReleaseTemporary(buffer);
    }
}
