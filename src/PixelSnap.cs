/*
 * Snaps a sprite to the pixel grid only while it is rendered. Before a camera renders it, the
 * transform moves to a rounded position; after rendering, the true position is restored, so other
 * code keeps the unrounded value. Snapping runs only when the current camera has a
 * PixelPerfectCamera with retroSnap on.
 */
using UnityEngine;

public class PixelSnap : MonoBehaviour {

	private Sprite sprite;

	private Vector3 actualPosition;
	private bool shouldRestorePosition;

	void Start () {
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer> ();
		if (spriteRenderer != null) {
			sprite = spriteRenderer.sprite;
		} else {
			sprite = null;
		}
	}

	void OnWillRenderObject() {
		// ignore scene camera and non-camera render calls
		Camera cam = Camera.current;
		if (!cam) return;

		// ignore if pixel perfect camera isn't enabled
		PixelPerfectCamera ppcam = cam.GetComponent<PixelPerfectCamera>();
		bool retro = ppcam == null ? false : ppcam.retroSnap;
		if (!retro) return;

		shouldRestorePosition = true;
		actualPosition = transform.position;

		// current camera scale
		float camScale = cam.pixelHeight / (2 * cam.orthographicSize);
		float unitPerPixel = 1 / camScale;

		// cam pos, current pos, delta
		Vector2 cameraPos = cam.transform.position.xy();
		Vector2 currentPos = actualPosition.xy();
		Vector2 delta = currentPos - cameraPos;

		// odd cam stuff
		Vector2 evenCam = new Vector2(0, 0);
		// An odd pixel count offsets the grid by half a pixel.
		evenCam.x = (cam.pixelWidth % 2 == 0) ? 0 : 0.5f;
		evenCam.y = (cam.pixelHeight % 2 == 0) ? 0 : 0.5f;

		// pivot adjustment
		Vector2 pivotAdjust = new Vector2(0, 0);
		if (sprite != null) {
			// Keeps only the fractional part of the pivot; for example, a pivot of (16.5, 8) gives
			// (0.5, 0).
			pivotAdjust = (sprite.pivot - new Vector2(Mathf.Floor(sprite.pivot.x), Mathf.Floor(sprite.pivot.y)));
			if (!retro) pivotAdjust *= camScale / sprite.pixelsPerUnit;
		}

		// snap here!
		if (retro) {
			float marioCamScale = ppcam.assetsPixelsPerUnit;
			float marioPixelScale = 1 / marioCamScale;
			float marioUnitToCampixels = camScale / marioCamScale;

			evenCam.x = evenCam.x / marioUnitToCampixels;
			evenCam.y = evenCam.y / marioUnitToCampixels;
			// Rounds to the asset pixel grid; with assetsPixelsPerUnit at 16, an even camera and
			// no pivot fraction, a delta.x of 1.03 becomes 16.48, then rounds to 16, which gives
			// 1.0.
			delta.x = (Mathf.Round(delta.x / marioPixelScale - evenCam.x) + evenCam.x + pivotAdjust.x) * marioPixelScale;
			delta.y = (Mathf.Round(delta.y / marioPixelScale - evenCam.y) + evenCam.y + pivotAdjust.y) * marioPixelScale;
        } else {
			delta.x = (Mathf.Round(delta.x / unitPerPixel - evenCam.x) + evenCam.x + pivotAdjust.x) * unitPerPixel;
			delta.y = (Mathf.Round(delta.y / unitPerPixel - evenCam.y) + evenCam.y + pivotAdjust.y) * unitPerPixel;
		}

		currentPos = delta + cameraPos;

		transform.position = new Vector3(currentPos.x, currentPos.y, actualPosition.z);

	}

	void OnRenderObject() {
		if (shouldRestorePosition) {
			shouldRestorePosition = false;
			// Restores the unsnapped position after each render, so the rounding never builds up.
			transform.position = actualPosition;
		}
	}
}
