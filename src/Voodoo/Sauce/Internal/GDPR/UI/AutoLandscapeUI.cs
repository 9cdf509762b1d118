/*
 * At Start, adapts a UI object for landscape by setting its CanvasScaler's width/height match, or,
 * with no scaler, insetting its RectTransform.
 */
namespace Voodoo.Sauce.Internal.GDPR.UI {
	using UnityEngine;
	using UnityEngine.UI;

	public class AutoLandscapeUI : MonoBehaviour {
		private void Start() {
			// Either a landscape device orientation or a screen wider than tall is enough to
			// continue.
			if (
				Input.deviceOrientation != DeviceOrientation.LandscapeLeft
				&& Input.deviceOrientation != DeviceOrientation.LandscapeRight
				&& Screen.width <= Screen.height
			) {
				return;
			}

			CanvasScaler canvasScaler = GetComponent<CanvasScaler>();
			if (canvasScaler) {
				canvasScaler.matchWidthOrHeight = 0.82f;
			}
			else {
				RectTransform rt = GetComponent<RectTransform>();
				if (rt) {
					rt.offsetMin = new Vector2(400.0f, 200.0f);
					rt.offsetMax = new Vector2(-400.0f, -120.0f);
				}
			}
		}
	}
}
