/*
 * Turns mouse input into raycast-hit events for colliders. A left press, drag and release each
 * raise their own static event, but only when the ray hits something and the event has
 * subscribers. Dragging also records a left or right `direction` from the press point. A
 * right-button release raises a separate event. Events and finger positions are static, so every
 * instance shares them.
 */
using UnityEngine;
public enum Swipes_Dir
{
    Left,
    None,
    Right
};

public class SwipeController : MonoBehaviour {
    public delegate void RaycastHitDelegate(Collider col);
    public static event RaycastHitDelegate OnTouchBegan;
    public static event RaycastHitDelegate OnTouchMoved;
    public static event RaycastHitDelegate OnTouchEnd;
    public static event RaycastHitDelegate OnRightTouchEnd;
    RaycastHit hit;

    Ray ray;
    public Camera currCamera;

    //현재스와이프.
    private Vector2 currentSwipe;

    //손가락 시작 지점 끝지점
    public static Vector2 fingerEnd;
    public static Vector2 fingerStart;

    //최소 스와이프 길이.
    private float minSwipeLength = 20f;

    public static Swipes_Dir direction;

    private bool isInputEnable = true;
    public bool IsInputEnable {
        get {
            return isInputEnable;
        }
        set {
            isInputEnable = value;
        }
    }

    /// <summary>
    /// Finds the camera once and caches it. It tries the nearest camera on this object or a parent,
    /// then the tk2d camera instance, then `Camera.main`.
    /// </summary>
    public Camera CurrCamera {
        get {
            if (currCamera == null) {
                Transform t = transform;
                while (t && !t.GetComponent<Camera>()) {
                    t = t.parent;
                }
                if (t && t.GetComponent<Camera>() != null)
                    currCamera = t.GetComponent<Camera>();

                if (currCamera == null) {
                    if (tk2dCamera.Instance)
                        currCamera = tk2dCamera.Instance.GetComponent<Camera>();
                }

                if (currCamera == null)
                    currCamera = Camera.main;
            }

            return currCamera;
        }
    }

    void Update() {
        if (!IsInputEnable)
            return;

        if (Input.GetMouseButtonDown(0)) {
            if (Raycast(Input.mousePosition) && OnTouchBegan != null) {

                // The start point is set only when a press hits a collider, so a drag that began
                // off-target measures from the last successful press.
                fingerStart = Input.mousePosition; //첫번째 손가락 위치
                fingerEnd = Input.mousePosition; //마지막 두번째 손가락 위치

                OnTouchBegan(hit.collider);
            }
        } else if (Input.GetMouseButton(0)) {
            if (Raycast(Input.mousePosition) && OnTouchMoved != null) {
                fingerEnd = Input.mousePosition;

                currentSwipe = new Vector2(fingerEnd.x - fingerStart.x, fingerEnd.y - fingerStart.y);

                // Atan2 over pi maps the swipe angle into the range -1 to 1. Values strictly
                // between -0.5 and 0.5 mean positive x, so a swipe of (30,10) gives about 0.10 and
                // is Right. A straight-up swipe gives exactly 0.5 and counts as Left.
                float angle = Mathf.Atan2(currentSwipe.y, currentSwipe.x) / Mathf.PI;
                if (-0.5f < angle && angle < 0.5f) {
                    direction = Swipes_Dir.Right;
                    Debug.Log("Right");
                } else {
                    direction = Swipes_Dir.Left;
                    Debug.Log("Left");
                }

                OnTouchMoved(hit.collider);
            }
        } else if (Input.GetMouseButtonUp(0)) {
            if (Raycast(Input.mousePosition) && OnTouchEnd != null) {
                OnTouchEnd(hit.collider);
                // The direction resets only when the release also hits a collider.
                direction = Swipes_Dir.None;
            }
        } else if (Input.GetMouseButtonUp(1)) {
            if ( Raycast(Input.mousePosition) && OnRightTouchEnd != null ) {
                OnRightTouchEnd(hit.collider);
            }
        }
    }

    bool Raycast(Vector3 pos) {
        ray = CurrCamera.ScreenPointToRay(pos);
        // The ray length spans the camera's clip range, and only layers the camera renders can be
        // hit.
        return Physics.Raycast(ray, out hit, CurrCamera.farClipPlane - CurrCamera.nearClipPlane, CurrCamera.cullingMask);
    }
}
