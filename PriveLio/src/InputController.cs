/*
 * Turns left-button press, drag and release, and right-button release, into static events carrying
 * the collider hit by a ray from the resolved camera. A drag is also classified into the static
 * direction field, which OnTouchMoved listeners can read. Events fire only when the ray hits an
 * enabled collider within the camera's culling mask and a listener exists.
 */
using UnityEngine;

public class InputController : MonoBehaviour
{
	public delegate void RaycastHitDelegate (Collider col);

	public static event RaycastHitDelegate OnTouchBegan;
	public static event RaycastHitDelegate OnTouchMoved;
	public static event RaycastHitDelegate OnTouchEnd;
	public static event RaycastHitDelegate OnRightTouchEnd;

	private bool isInputEnable = true;

	private RaycastHit hit;
	private Ray ray;
	public Camera currCamera;

	private Vector2 currentSwipe;
	private Vector2 fingerEnd;
	private Vector2 fingerStart;
	public static Swipes direction;
	private float minSwipeLength = 20f;

	public bool IsInputEnable {
		get{ return isInputEnable; }
		set{ isInputEnable = value; }
	}

	/// <summary>
	/// Looks up the camera once and caches it: nearest ancestor with a Camera, then the tk2dCamera
	/// instance, then Camera.main.
	/// </summary>
	public Camera CurrCamera 
	{
		get{
			if(currCamera == null){
				Transform tr = transform;
				while(tr && tr.GetComponent<Camera>() == null){
					tr = tr.parent;
				}
				if(tr && tr.GetComponent<Camera>() != null) {
					currCamera = tr.GetComponent<Camera>();
				}
				if(currCamera == null && tk2dCamera.Instance){
					currCamera = tk2dCamera.Instance.GetComponent<Camera>();
				}
				if(currCamera == null){
					currCamera = Camera.main;
				}
			}
			return currCamera;
		}
	}

	// Update is called once per frame
	void Update () 
	{
		if(!IsInputEnable)
			return;

		
			
		// touch began
		if(Input.GetMouseButtonDown(0))
		{
			// fingerStart is set only when this press hits a collider, so a drag that began
			// elsewhere is measured from an older start.
			if(Raycast(Input.mousePosition) && OnTouchBegan != null){
				fingerStart = Input.mousePosition;
				fingerEnd = Input.mousePosition;
				OnTouchBegan(hit.collider);
			}
		}
		// touch moved
		else if(Input.GetMouseButton(0))		// mouse drag
		{
			if(Raycast(Input.mousePosition) && OnTouchMoved != null)
			{
				fingerEnd = Input.mousePosition;		// 최종
				currentSwipe = new Vector2(fingerEnd.x - fingerStart.x, fingerEnd.y - fingerStart.y);


				// too short swipe for other detects
				if(currentSwipe.magnitude < minSwipeLength)			
				{
					Debug.Log(currentSwipe.magnitude+"**************"+minSwipeLength);
					direction = Swipes.None;	// 누르고만 있는 경우
					return;
				}

				// Swipe direction detection
				// -1 ~ 1 (4등분)
				float angle = Mathf.Atan2 (currentSwipe.y, currentSwipe.x) / Mathf.PI;	// y atan2 x = angle : 라디안 값으로 반환 (PI)

				if (angle > 0.25f && angle < 0.75f)
				{
					direction = Swipes.Up;
					Debug.Log ("Up");	
				}
				else if (angle < -0.25f && angle > -0.75f)
				{
					direction = Swipes.Down;
					Debug.Log ("Down");	
				}
				else if (angle < -0.75f || angle > 0.75f)
				{					
					direction = Swipes.Left;
					Debug.Log ("Left");	
				}
				else if (angle > -0.25f && angle < 0.25f)
				{					
					direction = Swipes.Right;
					Debug.Log ("Right");	
				}

				OnTouchMoved(hit.collider);
			}
		}
		// touch end
		else if(Input.GetMouseButtonUp(0))	// mouse up
		{
			if(Raycast(Input.mousePosition) && OnTouchEnd != null){
				OnTouchEnd(hit.collider);
				// direction is reset only when the release lands on a collider and a listener
				// exists.
				direction = Swipes.None;
			}
		}
		else
		{
			// The right button is checked only in frames where the left button is not pressed,
			// held or released.
			if(Input.GetMouseButtonUp(1) && Raycast(Input.mousePosition) && OnRightTouchEnd != null){
				OnRightTouchEnd(hit.collider);
			}
		}
	}

	private bool Raycast(Vector3 pos)
	{
		ray = CurrCamera.ScreenPointToRay (pos);
		// The ray length is the camera's far minus near clip distance; the result is stored in
		// hit, which the events pass on.
		return Physics.Raycast(ray, out hit, (CurrCamera.farClipPlane - CurrCamera.nearClipPlane), CurrCamera.cullingMask);
	}
}
