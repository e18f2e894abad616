// Stand-in for the Everyplay video-recording SDK: keeps the recording, face-camera and permission state; no video.
using System;

public static class Everyplay {
	public enum FaceCamPreviewOrigin { TopLeft, TopRight, BottomLeft, BottomRight }

	static bool recording, session, permission, audioOnly, previewVisible;
	public static FaceCamPreviewOrigin previewOrigin;
	public static int previewX, previewY;

	public static bool FaceCamIsVideoRecordingSupported() { return true; }
	public static void Show() { Console.WriteLine("Everyplay: video list"); }
	public static void StartRecording() { recording = true; }
	public static void StopRecording() { recording = false; }
	public static bool IsRecording() { return recording; }
	public static bool FaceCamIsRecordingPermissionGranted() { return permission; }
	/// <summary>
	/// Permission is granted at once, with no prompt, unlike the real SDK, which asks the user
	/// before FaceCamIsRecordingPermissionGranted turns true.
	/// </summary>
	public static void FaceCamRequestRecordingPermission() { permission = true; }
	public static void FaceCamStartSession() { session = true; }
	public static void FaceCamStopSession() { session = false; }
	public static bool FaceCamIsSessionRunning() { return session; }
	public static void FaceCamSetAudioOnly(bool value) { audioOnly = value; }
	public static void FaceCamSetPreviewVisible(bool value) { previewVisible = value; }
	public static void FaceCamSetPreviewOrigin(FaceCamPreviewOrigin origin) { previewOrigin = origin; }
	public static void FaceCamSetPreviewPositionX(int x) { previewX = x; }
	public static void FaceCamSetPreviewPositionY(int y) { previewY = y; }
	public static void FaceCamSetPreviewScaleRetina(bool value) {}
	public static void SetMetadata(string key, object value) { Console.WriteLine("Everyplay metadata " + key + " = " + value); }
}
