/*
 * Resizes a tiled sprite along one axis to match the screen's aspect ratio, once at start in play
 * mode and every frame in the editor.
 */
using UnityEngine;


/// <summary>
/// Stretches a tiled sprite along the chosen direction to fill the screen
/// when its aspect ratio differs from the camera's native resolution.
/// </summary>
[ExecuteInEditMode]
public class UITileStretch : MonoBehaviour {

	public tk2dCamera cam;
	public tk2dTiledSprite sprite;
	public Vector2 defaultDimensions;
	public STRECTCH_DIRECTOIN direction;


	public enum STRECTCH_DIRECTOIN {
		X,
		Y
	}

	void Awake () {
		// Replaces any Inspector-assigned sprite with the one on this GameObject; if none is
		// found, Stretch does nothing.
		sprite = GetComponent<tk2dTiledSprite>();
	}
	
	void Start () {
		if(Application.isPlaying){
			Stretch();
		}
	}

	void Stretch(){

		if (cam == null || sprite == null) {
			return;
		}

		Vector2 camNativeResolution = cam.NativeResolution;
		Rect screenExtents = cam.ScreenExtents;

		float cameraAspectRatio = camNativeResolution.x / camNativeResolution.y;
		float screenAspectRation = screenExtents.width / screenExtents.height;


		// Screen narrower than design: only the Y direction grows height to native width over
		// screen aspect.
		if(cameraAspectRatio > screenAspectRation ) {
			if(direction == STRECTCH_DIRECTOIN.Y)
				sprite.dimensions = new Vector2(defaultDimensions.x, camNativeResolution.x  / screenAspectRation);
			
		}else if(cameraAspectRatio < screenAspectRation ){
			// Screen wider than design: native 960x640 on 1136x640 gives width 640*1.775=1136. Any
			// other direction leaves dimensions unchanged.
			if(direction == STRECTCH_DIRECTOIN.X)
				sprite.dimensions = new Vector2(camNativeResolution.y * screenAspectRation,defaultDimensions.y);

		}else{
			sprite.dimensions = defaultDimensions;
		}

			
	}

	void Update () {
		if(!Application.isPlaying){
			Stretch();
		}
	}
}
