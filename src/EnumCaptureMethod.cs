/// <summary>
/// Sync methods write the file within the call; async ones write it later in the frame.
/// </summary>
public enum EnumCaptureMethod
{
	AppCapture_Sync,
	AppCapture_Async,
	ReadPixels_Sync,
	ReadPixels_Async,
	RenderToTexture_Sync,
	RenderToTexture_Async
}
