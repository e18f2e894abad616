/*
 * Waits until the frame has been drawn, reads the whole screen into MIO.pictureTexture, then makes
 * MIO.captureTexture as a copy with MIO.waterMark blended into its bottom-right corner.
 */
using UnityEngine;
using System.Collections;

// フレームの終わりに画面をキャプチャして自分を消す（MIO.TakeScreenShot が System に付ける）
public class MyCapture : MonoBehaviour {
	public bool withShare = false;

	IEnumerator Start() {
		yield return new WaitForEndOfFrame();	// 描画が終わってから読む
		MIO.pictureTexture = new Texture2D(Screen.width, Screen.height);
		MIO.pictureTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		MIO.pictureTexture.Apply();

		// シェア用は右下にウォーターマーク
		MIO.captureTexture = Instantiate(MIO.pictureTexture);
		Texture2D mark = MIO.waterMark;
		for(int y = 0; y < mark.height; y++) {
			for(int x = 0; x < mark.width; x++) {
				int px = Screen.width - mark.width + x;
				Color col = mark.GetPixel(x, y);
				// Each mark pixel is blended by its own alpha, so its transparent parts leave the
				// screen image unchanged.
				MIO.captureTexture.SetPixel(px, y, Color.Lerp(MIO.captureTexture.GetPixel(px, y), col, col.a));
			}
		}
		MIO.captureTexture.Apply();

		if(withShare) {
			MIO.ShareImage();
		}
		Destroy(this);
	}
}
