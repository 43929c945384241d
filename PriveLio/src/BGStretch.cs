/*
 * Finds the tiled sprite on the same object at Awake, then resizes it once at Start to the
 * screen's aspect ratio.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BGStretch : MonoBehaviour {
	public tk2dCamera cam;
	public tk2dTiledSprite sprite;

	public BGStretch() {
	}

	void Awake()
	{
		sprite = GetComponent<tk2dTiledSprite>();
	}

	void Start()
	{
		Stretch ();
	}

	void Stretch () {
		var native = cam.NativeResolution;
		var screen = cam.ScreenExtents;
		float nativeRatio = native.x/native.y;
		float screenRatio = screen.width/screen.height;
		// A screen narrower than native keeps the native width: 960x640 (1.5) on 4:3 (1.33) gives
		// 960x720. Otherwise the height stays native and the width grows.
		if (nativeRatio > screenRatio) {
			sprite.dimensions = new Vector2 (native.x, native.x/screenRatio);
		} else {
			sprite.dimensions = new Vector2 (native.y*screenRatio, native.y);
		}
	}
}
