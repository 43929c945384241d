/*
 * Draws a full-screen tint over other IMGUI output and fades it by tweening the public fadeColor
 * field, which OnGUI reads every frame. The static FadeIn and FadeOut calls first make sure an
 * instance exists.
 */
using UnityEngine;
using PriveLio;
using Holoville.HOTween;
using SeltaVex;

public class GUISceneFader : SingletonMonoBehaviour<GUISceneFader>{

	public Color	fadeColor = new Color(0f, 0f,0f, 0.3f);

	private GUIStyle	backgroundStyle;


	void Start(){
		backgroundStyle = new GUIStyle();
		backgroundStyle.normal.background = BMTool.CreateDummyTexture(32,32,Color.black); 
	}


	static public void ValidateInstance(){
		if(GUISceneFader.Instance == null){
			GameObjectExt.CreateTemporaryGameObjectWithComponent<GUISceneFader>();
		}
	}
	static public void FadeIn(float sec){
		GUISceneFader.ValidateInstance();
		// HOTween looks up the field by this string name, so renaming fadeColor means changing
		// these strings too.
		HOTween.To(SingletonMonoBehaviour<GUISceneFader>.Instance, sec, "fadeColor", new Color(0f,0f,0f,0));
	}
	static public void FadeOut(float sec, float alpha){
		ValidateInstance();
		HOTween.To(SingletonMonoBehaviour<GUISceneFader>.Instance, sec, "fadeColor", new Color(0f,0f,0f,alpha));
	}

	void OnGUI(){

		if(fadeColor.a > 0f){
			GUI.color = fadeColor;
			GUI.depth = -1000;
			GUI.Label(new Rect(-10,-10, Screen.width+10 , Screen.height+10), (Texture)null, backgroundStyle);
		}
	}

}
