/*
 * Fits the camera viewport to a 16:9 area, adding bars top and bottom on narrower screens and at
 * the sides on wider ones. For example, 1024x768 gives scaleHeight 0.75, so height is 0.75 and y
 * is 0.125; 2560x1080 gives scaleWidth 0.75 and x 0.125. It runs only once, in Start.
 */
using UnityEngine;

public class CameraResolution : MonoBehaviour {

	void Start () {
		float targetAspect = 1.7777778f;
		float windowAspect = (float)Screen.width / Screen.height;
		float scaleHeight = windowAspect / targetAspect;
		Camera camera = GetComponent<Camera>();

		if (scaleHeight < 1.0f)  {
			Rect rect = camera.rect;
			
			rect.width = 1.0f;
			rect.height = scaleHeight;
			rect.x = 0;
			rect.y = (1.0f - scaleHeight) / 2.0f;
			
			camera.rect = rect;
		}
		else {
			float scaleWidth = 1.0f / scaleHeight;
			
			Rect rect = camera.rect;
			
			rect.width = scaleWidth;
			rect.height = 1.0f;
			rect.x = (1.0f - scaleWidth) / 2.0f;
			rect.y = 0;
			
			camera.rect = rect;
		}
	}
}
