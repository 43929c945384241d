/*
 * Stand-in for 2D Toolkit's UI components (tk2dUIManager, tk2dUIItem, tk2dUIToggleButton,
 * tk2dUIScrollableArea) and the game's local additions to it (tk2dUIScrollPage, tk2dProgress).
 * There is no touch ray-casting: the host presses a button with tk2dUIItem.SimulateClick(), which
 * raises the item's events and sends its configured messages to sendMessageTarget as a tap would.
 */
using System;
using UnityEngine;

public class tk2dUIManager : MonoBehaviour
{
    static tk2dUIManager instance;

    // Found in the scene, or created, like the real manager.
    public static tk2dUIManager Instance
    {
        get
        {
            if (instance == null) instance = FindObjectOfType<tk2dUIManager>();
            if (instance == null) instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
            return instance;
        }
    }

    // Raised once every frame after input has been looked at, touch or not.
    public event Action OnInputUpdate;

    void Update()
    {
        if (OnInputUpdate != null) OnInputUpdate();
    }
}

public class tk2dUIItem : MonoBehaviour
{
    public GameObject sendMessageTarget;
    public string SendMessageOnDownMethodName = "";
    public string SendMessageOnUpMethodName = "";
    public string SendMessageOnClickMethodName = "";
    public string SendMessageOnReleaseMethodName = "";

    public event Action OnClick;
    public event Action<tk2dUIItem> OnClickUIItem;

    // A press and a release on this item: down, up, click (events before the click message), release.
    public void SimulateClick()
    {
        DoSendMessage(SendMessageOnDownMethodName);
        DoSendMessage(SendMessageOnUpMethodName);
        if (OnClick != null) OnClick();
        if (OnClickUIItem != null) OnClickUIItem(this);
        DoSendMessage(SendMessageOnClickMethodName);
        DoSendMessage(SendMessageOnReleaseMethodName);
    }

    void DoSendMessage(string methodName)
    {
        if (sendMessageTarget != null && !string.IsNullOrEmpty(methodName))
            sendMessageTarget.SendMessage(methodName, this, SendMessageOptions.RequireReceiver);
    }
}

public class tk2dUIBaseItemControl : MonoBehaviour
{
    public tk2dUIItem uiItem;

    protected static void ChangeGameObjectActiveState(GameObject go, bool active)
    {
        if (go != null && go.activeSelf != active) go.SetActive(active);
    }
}

public class tk2dUIToggleButton : tk2dUIBaseItemControl
{
    public GameObject offStateGO;
    public GameObject onStateGO;
    [SerializeField] private bool isOn = true;
    public GameObject sendMessageTarget;
    public string SendMessageOnToggleMethodName = "";

    // Setting it swaps the state objects when the value changes; it sends no message.
    public bool IsOn
    {
        get { return isOn; }
        set
        {
            if (isOn == value) return;
            isOn = value;
            SetState();
        }
    }

    tk2dUIItem hooked;

    void OnEnable() { Hook(); }

    void Start()
    {
        Hook();
        SetState();
    }

    void OnDisable()
    {
        if (hooked != null) hooked.OnClick -= ButtonToggle;
        hooked = null;
    }

    // Listens to its item's clicks (by default the item on the same object), also when it was wired after OnEnable.
    void Hook()
    {
        if (uiItem == null) uiItem = GetComponent<tk2dUIItem>();
        if (hooked == uiItem) return;
        if (hooked != null) hooked.OnClick -= ButtonToggle;
        hooked = uiItem;
        if (hooked != null) hooked.OnClick += ButtonToggle;
    }

    // A click flips the toggle, then tells the wired target.
    void ButtonToggle()
    {
        IsOn = !IsOn;
        if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnToggleMethodName))
            sendMessageTarget.SendMessage(SendMessageOnToggleMethodName, this, SendMessageOptions.RequireReceiver);
    }

    void SetState()
    {
        ChangeGameObjectActiveState(offStateGO, !isOn);
        ChangeGameObjectActiveState(onStateGO, isOn);
    }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    public enum Axes { XAxis, YAxis }

    public Axes scrollAxes = Axes.YAxis;
    public GameObject contentContainer;
    [SerializeField] private float contentLength = 1;

    // Any value is accepted; the content stays where it is.
    public float ContentLength
    {
        get { return contentLength; }
        set { contentLength = value; }
    }

    // A positive length is taken as given; zero measures the content's renderers along the scroll
    // axis (content runs down from the container's origin, or right of it). No scroll position or
    // visible length is kept: nothing reads them.
    public void CalculateContentAndVisibleLength(float content, float visible)
    {
        ContentLength = content > 0 ? content : MeasureContentLength();
    }

    float MeasureContentLength()
    {
        if (contentContainer == null) return 0;
        Vector3 origin = contentContainer.transform.position;
        float length = 0;
        foreach (Renderer r in contentContainer.GetComponentsInChildren<Renderer>())
        {
            Bounds b = r.bounds;
            length = Mathf.Max(length, scrollAxes == Axes.YAxis ? origin.y - b.min.y : b.max.x - origin.x);
        }
        return length;
    }
}

// The game's page-snapping helper for a scrollable area; nothing in the game reads its members.
public class tk2dUIScrollPage : MonoBehaviour { }

// The game's progress bar: the filled share, 0 to 100.
public class tk2dProgress : MonoBehaviour
{
    [SerializeField] private int percent;

    public int Percent { get { return percent; } set { percent = Mathf.Clamp(value, 0, 100); } }
}
