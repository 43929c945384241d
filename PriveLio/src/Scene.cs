using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PriveLio.Diagnostics;
using PriveLio.Store;
using UnityEngine.SceneManagement;

public static class Scene
{
    //  Properties
    public static float LoadingProgress { get; private set; }
    private static bool enableAndroidEscapeEvent = false;
    public static bool EnableAndroidEscapeEvent
    {
        get { return enableAndroidEscapeEvent; }
        set
        {
            if (value)
            {
                tk2dUIManager.Instance.OnInputUpdate -= OnAndroidEscape;
                tk2dUIManager.Instance.OnInputUpdate += OnAndroidEscape;
            }
            else
            {
                tk2dUIManager.Instance.OnInputUpdate -= OnAndroidEscape;
            }
            enableAndroidEscapeEvent = value;
        }
    }
    public static Camera SceneCamera
    {
        // 현재 씬의 카메라를 반환한다.
        get
        {
            Debugger.Assert(currentScene != null);
            if (currentScene == null) return null;
            return GetCamera(currentScene);
        }
    }
    public static Camera PopupCamera
    {
        // 현재 팝업의 카메라를 반환한다.
        get
        {
            Debugger.Assert(currentPopup != null);
            if (currentPopup == null) return null;
            return GetCamera(currentPopup);
        }
    }
    public static Camera TopOverlayCamera
    {
        get
        {
            Camera topCamera = null;
            float topDepth = float.MinValue;

            foreach (GameObject obj in _overlayCache.Values)
            {
                if (!obj.activeSelf) continue;

                Camera cam = GetCamera(obj);
                if (cam.depth > topDepth)
                {
                    topDepth = cam.depth;
                    topCamera = cam;
                }
            }

            return topCamera;
        }
    }
    public static string TransitionName {
        get { return _transition.Name; }
        set {
            if (_transition.Name != value) {
                Debugger.Assert(Scene._transitionDic.ContainsKey(value));
                Scene._transition = Scene._transitionDic[value];
                Debug.Log("New transition name - " + _transition.Name);
            }
        }
    }

    public static float SceneChangeTime {
        get { return sceneChangeTime; }
        set { sceneChangeTime = Mathf.Max(0, value); }
    }
    public static bool IsLocked { get; private set; }
    public static bool IsPopupClosing { get; private set; }
    public static bool IsPopupShowing { get { return PopupShowAnimationCount > 0; } }
    private static int PopupShowAnimationCount { get; set; }

    // 씬 전환 / 팝업 & 오버레이 컨트롤

    public static void ChangeUnityScene(string uSceneName, string sceneName, object param = null, string loadingScene = "Loading") {
        ClearQueuePopup();
        ClearPopupStack();

        TaskManager.StartCoroutine(ChangeUnitySceneCoroutine(uSceneName, sceneName, param, loadingScene));
    }

    static void ClearQueuePopup(){
        foreach (PopupItem item in _popupStack) {
            if(item.queue.Count > 0){
                string str = "Deleted Queue Popup!";
                foreach (PopupItem q in item.queue) {
                    str += " " + q.popup.name;
                }
                Debugger.Assert(false, str);

                item.queue.Clear();
            }
        }
    }
    static void ClearPopupStack() {
        if (_popupStack.Count > 0) {
            string str = "UnClosed Popup!";
            foreach (PopupItem item in _popupStack) {
                str += " " + item.popup.name;
            }
            Debugger.Assert(false, str);

            _popupStack.Clear();
        }
    }


    public static void ChangeTo(string sceneName, object param = null)
    {
        if (currentScene == null) {
            Init();
        }

        Debugger.Assert(_sceneCache.ContainsKey(sceneName), "'" + sceneName + "' scene not found.");
        moveBackward = false;
        TaskManager.StartCoroutine(ChangeSceneCoroutine(sceneName, param));

        FlurryLogSender.Log(sceneName);
    }

    public static bool RegistPopup(GameObject popupRoot)
    {
        if (_popupCache.ContainsKey(popupRoot.name))
        {
            Debug.LogError("'" + popupRoot.name + "' is already registered.");
            return false;
        }

        _popupCache[popupRoot.name] = popupRoot;
        popupRoot.SetActive(false);

        return true;
    }

    public static bool ShowPopup(string popupName, object param = null, Action<object> onClose = null)
    {
        Debugger.Assert(_popupCache.ContainsKey(popupName), "'" + popupName + "' popup not found.");
        GameObject popup = _popupCache[popupName];

        foreach (PopupItem item in _popupStack) {
            Debugger.Assert(item.popup.Equals(popup) == false, "'" + popup.name + "' popup aleady shown.");
        }

        currentPopup = popup;

        GameObject prevPopup = _popupStack.Count > 0 ? _popupStack.Peek().popup : null;
        PopupItem newItem = new PopupItem(popup, param, onClose);
        _popupStack.Push(newItem);

        ShowPopupInternal(newItem, prevPopup);

        if (onPopupOpened != null) {
            onPopupOpened();
        }

        return true;
    }

    public static void QueuePopup(string popupName)
    {
        QueuePopup(popupName, null, null);
    }
    public static void QueuePopup(string popupName, object param)
    {
        QueuePopup(popupName, param, null);
    }
    public static void QueuePopup(string popupName, object param, Action<object> onClose)
    {
        Debugger.Assert(_popupCache.ContainsKey(popupName), "'" + popupName + "' popup not found.");
        GameObject popup = _popupCache[popupName];

        foreach (PopupItem item in _popupStack) {
            Debugger.Assert(item.popup.Equals(popup) == false, "'" + popup.name + "' popup aleady shown.");
        }

        if (_popupStack.Count > 0) {
            _popupStack.Peek().Append(new PopupItem(popup, param, onClose));
        }
        else {
            ShowPopup(popupName, param, onClose);
        }
    }
    static void ShowPopupInternal(PopupItem item, GameObject prevPopup){
        item.hasShown = true;
        GameObject popup = item.popup;
        object param = item.param;

        Debug.Log(">>>>>>>>>>>>>>> [ " + popup.name + " ]");

        bool skipAnim = false;

        // 광고표시
        if (!UncleBill.IsRich && PriveLio.Context.AdManager.IsPossibleToShowInterstitial(popup.name, true)) {
            skipAnim = true;
        }

        if (skipAnim) {
            ShowInterstitialWithSceneLock(popup, true, (success) => {
                TaskManager.StartCoroutine(CoShowPopupInternal(popup, param, prevPopup, true));
            });
        }
        else {
            TaskManager.StartCoroutine(CoShowPopupInternal(popup, param, prevPopup, false));
        }
    }
    static IEnumerator CoShowPopupInternal(GameObject popup, object param, GameObject prevPopup, bool skipAnim) {
        PopupShowAnimationCount++;

        Debugger.Assert(popup != null, "popup is null");
        Camera popupCamera = GetCamera(popup);
        Debugger.Assert(popupCamera != null, "popupCamera is null");

        if (prevPopup != null) {
            popupCamera.depth = GetCamera(prevPopup).depth + 1;
            SetCurtain(prevPopup, true);
        }
        else {
            popupCamera.depth = popupBaseDepth;
            SetCurtain(currentScene, true);
            foreach (var overlay in _overlayCache.Values) {
                if (!overlay.activeSelf) continue;
                SetCurtain(overlay, true);
            }
        }

        popup.SetActive(true);
        Debugger.AssertInspector(GetHandler(popup));

        popup.SendMessage("DoDataExchange");
        popup.SendMessage("OnEnterPopup", param == null ? popup : param);

        IAnimationHandler ah = popup.GetComponent(typeof(IAnimationHandler)) as IAnimationHandler;
        if (!skipAnim && ah != null) {
            yield return TaskManager.StartCoroutine(ah.CoShowAnimation());
        }

        if (currentPopup == popup) {
            SetCurtain(popup, false);
        }

        PopupShowAnimationCount--;
        popup.SendMessage("OnDidEnterPopup", SendMessageOptions.DontRequireReceiver);
        FlurryLogSender.Log(popup.name);
    }

    public static bool ClosePopup(string popupName, object param = null)
    {
        Debugger.Assert(_popupCache.ContainsKey(popupName), "'" + popupName + "' is not exist.");

        if (IsPopupClosing)
        {
            Debug.LogWarning("Scene.ClosePopup : Another popup is closing.");
            return false;
        }
        if (PopupShowAnimationCount > 0)
        {
            Debug.LogWarning("Scene.ClosePopup : Another popup is showing.");
            return false;
        }
        if (currentPopup == null) {
            return false;
        }

        Debugger.Assert(currentPopup.name == popupName, "'" + popupName + "' is not current popup. Current is " + currentPopup.name);
        Debugger.Assert(currentPopup == _popupStack.Peek().popup, "Popup stack piled wrong.");

        PopupItem item = _popupStack.Pop();

        GameObject prevPopup = _popupStack.Count > 0 ? _popupStack.Peek().popup : null;

        PopupItem prevItem = new PopupItem(item);

        if (item.HasNext) {
            item.Next();
            _popupStack.Push(item);
        }

        currentPopup = _popupStack.Count > 0 ? _popupStack.Peek().popup : null;
        ClosePopupInternal(prevItem.popup, () => {
            if (prevItem.callback != null) {
                prevItem.callback(param);
            }

            if (_popupStack.Count > 0) {
                PopupItem nextItem = _popupStack.Peek();
                if (!nextItem.hasShown) {
                    ShowPopupInternal(nextItem, prevPopup);
                }
            }
        });

        if (onPopupClosed != null) {
            onPopupClosed();
        }
     
        return true;
    }

    static void ShowInterstitialWithSceneLock(GameObject popup, bool isIn, Action<bool> interstitialClose) {
        if (AdManager.Config == null || AdManager.Config.GetZoneByCondition(popup.name, isIn) == null) {
            return;
        }

        // 광고표시.
        PriveLio.Context.AdManager.ShowInterstitial(popup.name, false, interstitialClose);

    }

    static void ClosePopupInternal(GameObject popup, Action callback) {
        Debugger.Assert(IsPopupClosing == false, "Scene.ClosePopup : Another popup is closing.");

        Debug.Log("<<<<<<<<<<<<<<< [ " + popup.name + " ]");

        bool skipAnim = false;
        // 광고표시.
        if (!UncleBill.IsRich && PriveLio.Context.AdManager.IsPossibleToShowInterstitial(popup.name, false)) {
            skipAnim = true;
        }

        if (skipAnim) {
            ShowInterstitialWithSceneLock(popup, false, (success) => {
                TaskManager.StartCoroutine(CoClosePopupInternal(popup, true, callback));
            });
        }
        else {
            TaskManager.StartCoroutine(CoClosePopupInternal(popup, false, callback));
        }
    }
    static IEnumerator CoClosePopupInternal(GameObject popup, bool skipAnim, Action callback) {
        IsPopupClosing = true;
        SetCurtain(popup, true);

        popup.SendMessage("OnWillLeavePopup", SendMessageOptions.DontRequireReceiver);

        IAnimationHandler ah = popup.GetComponent(typeof(IAnimationHandler)) as IAnimationHandler;

        if (!skipAnim && ah != null){
            yield return TaskManager.StartCoroutine(ah.CoHideAnimation());
        }

        popup.SendMessage("OnLeavePopup", SendMessageOptions.DontRequireReceiver);
        popup.SetActive(false);

        if (_popupStack.Count > 0){
            SetCurtain(_popupStack.Peek().popup, false);
        }
        else {
            SetCurtain(currentScene, false);

            foreach (var overlay in _overlayCache.Values) {
                if (!overlay.activeSelf) continue;
                SetCurtain(overlay, false);
            }
        }

        IsPopupClosing = false;
        if (callback != null) {
            callback();
        }
    }

    public static void ShowOverlay(string overlayName, object param = null)
    {
        Debugger.Assert(_overlayCache.ContainsKey(overlayName), "'" + overlayName + "' overlay not found.");
        GameObject overlay = _overlayCache[overlayName];

        overlay.SetActive(true);
        Debugger.AssertInspector(GetHandler(overlay));

        overlay.SendMessage("DoDataExchange");
        overlay.SendMessage("OnEnterUIOveray", param == null ? overlay : param);

        SetCurtain(overlay, false);
    }

    public static void CloseOverlay(string overlayName)
    {
        Debugger.Assert(_overlayCache.ContainsKey(overlayName), "'" + overlayName + "' overlay not found.");
        GameObject overlay = _overlayCache[overlayName];

        overlay.SendMessage("OnLeaveUIOveray");
        overlay.SetActive(false);

        SetCurtain(overlay, true);
    }

    public static bool Back(object param = null)
    {
        if (_sceneHistory.Count <= 0) {
            return false;
        }

        moveBackward = true;

        string sceneName = _sceneHistory.Pop();

        TaskManager.StartCoroutine(ChangeSceneCoroutine(sceneName, param));

        return true;
    }

    public static void ClearHistory()
    {
        _sceneHistory.Clear();
    }

    public static void AddHistory(string name){
        _sceneHistory.Add(name);
    }

    public static bool IsPopupOpen()
    {
        return (null != currentPopup);
    }
    public static bool IsPopupOpen(string popupName)
    {
        foreach (PopupItem item in _popupStack) {
            if (item.popup.name == popupName) return true;
        }
        return false;
    }

    public static GameObject CurrentScene()
    {
        return currentScene;
    }

    public static GameObject CurrentPopup()
    {
        return currentPopup;
    }

    public static bool SendMessage<T>(string messageName, object param = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        where T : IHandlerBase
    {
        bool result = false;

        
        if (currentScene != null &&  currentScene.GetComponent(typeof(T)) != null) {
            currentScene.SendMessage(messageName, param, options);
            result = true;
        }

        foreach (PopupItem item in _popupStack)
        {
            if (item.popup.activeSelf == false) continue;
            if (item.popup.GetComponent(typeof(T)) == null) continue;
            item.popup.SendMessage(messageName, param, options); result = true;
        }

        foreach (var overlay in _overlayCache.Values)
        {
            if (overlay.activeSelf == false) continue;
            if (overlay.GetComponent(typeof(T)) == null) continue;
            overlay.SendMessage(messageName, param, options); result = true;
        }

        return result;
    }

    public static GameObject FindInChildren(this GameObject go, string name)
    {
        Transform[] childInclusive = go.GetComponentsInChildren<Transform>();
        foreach (Transform child in childInclusive)
        {
            if (child.gameObject.name == name) return child.gameObject;
        }

        return null;
    }

    public static Camera FindCameraForObject(GameObject go)
    {
        for (Transform tr = go.transform; tr != null; tr = tr.parent)
        {
            MonoBehaviour handler = GetHandler(tr.gameObject);
            if (handler != null)
            {
                tr = handler.transform;
                Camera cam = tr.GetComponentInChildren<Camera>();
                if (cam != null)
                    return cam;
            }
        }

        return null;
    }

    public static bool IsSceneRoot(GameObject go)
    {
        return HasHandlerTyped(go, typeof(IGameScene));
    }

    public static bool HasHandlerTyped(GameObject go, Type type)
    {
        MonoBehaviour[] handlers = go.GetComponents<MonoBehaviour>();
        foreach (MonoBehaviour handler in handlers)
        {
            if (handler != null && type.IsAssignableFrom(handler.GetType())) return true;
        }
        return false;
    }

    public static MonoBehaviour GetHandler(GameObject go)
    {
        MonoBehaviour[] handlers = go.GetComponents<MonoBehaviour>();
        foreach (MonoBehaviour handler in handlers)
        {
            if (handler != null && typeof(IHandlerBase).IsAssignableFrom(handler.GetType())) return handler;
        }
        return null;
    }

    public static MonoBehaviour GetHandlerTyped(GameObject go, Type type)
    {
        MonoBehaviour[] handlers = go.GetComponents<MonoBehaviour>();
        foreach (MonoBehaviour handler in handlers)
        {
            if (handler != null && type.IsAssignableFrom(handler.GetType())) return handler;
        }
        return null;
    }

    public static GameObject FindHandler(GameObject go, Type type)
    {
        for (Transform tr = go.transform; tr != null; tr = tr.parent)
        {
            if (HasHandlerTyped(tr.gameObject, type)) return tr.gameObject;
        }

        return null;
    }

    public static GameObject FindSceneRoot(GameObject go)
    {
        return FindHandler(go, typeof(IGameScene));
    }

    public static Bounds GetRenderBound(GameObject go)
    {
        Bounds bound = new Bounds(go.transform.position, Vector3.zero);
        Renderer[] rend = go.GetComponentsInChildren<Renderer>();

        foreach (Renderer r in rend)
        {
            bound.Encapsulate(r.bounds);
        }

        return bound;
    }

    public static Bounds GetBound(GameObject go)
    {
        Bounds bound = new Bounds(go.transform.position, Vector3.zero);
        Renderer[] rends = go.GetComponentsInChildren<Renderer>();

        foreach (var r in rends)
        {
            bound.Encapsulate(r.bounds);
        }

        Collider[] cols = go.GetComponentsInChildren<Collider>();

        foreach (var c in cols)
        {
            bound.Encapsulate(c.bounds);
        }

        bound.center = bound.center - go.transform.position;

        return bound;
    }

    public static Vector2 GetCameraSizeInWorldSpace(Camera cam)
    {
        tk2dCamera tkCam = cam.GetComponent<tk2dCamera>();
        if (tkCam == null)
        {
            return new Vector2(cam.orthographicSize * cam.aspect * 2, cam.orthographicSize * 2);
        }
        else
        {
            return new Vector2(tkCam.ScreenExtents.width, tkCam.ScreenExtents.height);
        }
    }

    public static void Lock()
    {
        Lock(false, string.Empty);
    }

    public static void Lock(bool enableCurtain)
    {
        Lock(enableCurtain, "Loading...");
    }

    public static void Lock(string message)
    {
        Lock(true, message);
    }

    public static void Lock(bool enableCurtain, string message)
    {
        Debug.Log(string.Format("Scene.Lock"));

        if (currentPopup != null)
        {
            SetCurtain(currentPopup, true);
        }
        else if (currentScene != null)
        {
            SetCurtain(currentScene, true);

            foreach (var overlay in _overlayCache.Values) {
                if (!overlay.activeSelf) continue;
                SetCurtain(overlay, true);
            }
        }

        if (enableCurtain)
        {
            IndicatorWithMessage.Show(message);
        }

        IsLocked = true;
    }

    public static void Unlock()
    {
        Debug.Log(string.Format("Scene.UnLock"));

        if (currentPopup != null)
        {
            SetCurtain(currentPopup, false);
        }
        else if (currentScene != null)
        {
            SetCurtain(currentScene, false);

            foreach (var overlay in _overlayCache.Values) {
                if (!overlay.activeSelf) continue;
                SetCurtain(overlay, false);
            }
        }

        IndicatorWithMessage.Hide();

        IsLocked = false;
    }

    public static void BlockBanner(Camera cam)
    {
        Debugger.Assert(cam != null);
        if (cam == null) return;

        float height = 50.0f / 640;

        tk2dCamera tkCam = cam.GetComponent<tk2dCamera>();
        BoxCollider col = cam.GetComponent<BoxCollider>();
        if (col == null)
        {
            col = cam.gameObject.AddComponent<BoxCollider>();
        }

        if (tkCam == null)
        {
            col.size = new Vector3(cam.orthographicSize * cam.aspect * 2, (cam.orthographicSize * 2) * height, 0.1f);
            col.center = new Vector3(0, (cam.orthographicSize - (cam.orthographicSize * 2 * height / 2)) * -1, 1);
        }
        else
        {
            col.size = new Vector3(tkCam.ScreenExtents.width, (tkCam.ScreenExtents.height) * height, 1);

            if (tkCam.CameraSettings.orthographicOrigin == tk2dCameraSettings.OrthographicOrigin.BottomLeft) {
                col.center = new Vector3(tkCam.ScreenExtents.width * 0.5f, tkCam.ScreenExtents.height * height / 2, 1);
            }
            else {
                col.center = new Vector3(0, (tkCam.ScreenExtents.height * 0.5f - (tkCam.ScreenExtents.height * height / 2)) * -1, 1);
            }
        }

        col.enabled = true;
    }

    // 초기화 & 캐쉬 & 유틸

    static void Init()
    {
        InitCache<IGameScene>(kGameSceneName, _sceneCache, (GameObject scene) =>
        {
            popupBaseDepth = Mathf.Max(popupBaseDepth, GetCamera(scene).depth);
        });
        InitCache<IPopupWnd>(kPopupWndName, _popupCache);
        InitCache<IUIOverlay>(kUIOverlayName, _overlayCache, (GameObject overlay) =>
        {
            popupBaseDepth = Mathf.Max(popupBaseDepth, GetCamera(overlay).depth);
        });

        popupBaseDepth = (int)(popupBaseDepth + 1);
    }

    static void InitCache<T>(string objName, Dictionary<string, GameObject> dict, Action<GameObject> eachAction = null)
        where T : IHandlerBase
    {
        List<GameObject> roots = new List<GameObject>();
        GameObject[] go = GameObject.FindObjectsOfType<GameObject>();
        foreach (var root in go) {
            if (root.name.Contains(objName)) {
                roots.Add(root);
            }
        }

        Debugger.Assert(roots.Count == 1, "Root must be one : " + objName);

        dict.Clear();
        for (int i = 0; i < roots[0].transform.childCount; ++i)
        {
            GameObject member = roots[0].transform.GetChild(i).gameObject;
            Debugger.Assert(member.GetComponent(typeof(T)) != null, "Cant found handler - " + member.name);
            dict[member.name] = member;
            member.SetActive(false);

            if (eachAction != null) {
                eachAction(member);
            }
        }
    }

    static void SetCurtain(GameObject sceneMember, bool isOn)
    {
        Debugger.Assert(sceneMember != null, "sceneMember is null");
        GameObject curtain = GetCurtain(sceneMember);
        Debugger.Assert(curtain != null, "curtain is null");
        Camera cam = GetCamera(sceneMember);
        Debugger.Assert(cam != null, "cam is null");
        tk2dCamera tkCam = cam.GetComponent<tk2dCamera>();
        BoxCollider boxCol = curtain.GetComponent<BoxCollider>();
        Debugger.Assert(boxCol != null, "boxCol is null");

        if (isOn)
        {
            if (tkCam == null)
            {
                boxCol.size = (new Vector3(cam.orthographicSize * cam.aspect * 2, cam.orthographicSize * 2, 1) * 1.2f);
            }
            else
            {
                Vector3 size = new Vector3(tkCam.ScreenExtents.width, tkCam.ScreenExtents.height, 1) * 1.2f;
                boxCol.size = size;

                tk2dCameraSettings settings = tkCam.InheritConfig == null ?
                    tkCam.CameraSettings :
                    tkCam.InheritConfig.CameraSettings;

                if (settings.orthographicOrigin == tk2dCameraSettings.OrthographicOrigin.BottomLeft) {
                    boxCol.center = new Vector3(tkCam.ScreenExtents.width * 0.5f, tkCam.ScreenExtents.height * 0.5f, 0);
                }
            }
        }

        sceneMember.SendMessage("OnCurtainActive", isOn, SendMessageOptions.DontRequireReceiver);
        curtain.gameObject.SetActive(isOn);
    }

    static GameObject GetCurtain(GameObject sceneMember)
    {
        Debugger.Assert(sceneMember.GetComponent(typeof(IHandlerBase)) != null);
        Transform curtain = sceneMember.transform.Find("curtain");
        Debugger.Assert(curtain != null && curtain.GetComponent<BoxCollider>() != null);
        return curtain.gameObject;
    }

    static Camera GetCamera(GameObject sceneMember)
    {
        Debugger.Assert(sceneMember != null, "Scene.GetCamera sceneMember is null");
        Debugger.Assert(sceneMember.GetComponent(typeof(IHandlerBase)) != null);
        Transform camera = sceneMember.transform.Find("cam");
        Debugger.Assert(camera != null);
        Camera cam = camera.GetComponent<Camera>();
        Debugger.Assert(cam != null);
        return cam;
    }

    static void OnAndroidEscape()
    {
        passTime += Time.deltaTime;

        if (IsLocked) return;

        if (Application.platform == RuntimePlatform.Android || Application.isEditor) {
            if (Input.GetKeyUp(KeyCode.Escape) && passTime >= ESCAPE_TIME_INTERVAL) {
                passTime = 0.0f;
                Escape();
            }
        }
    }

    static void Escape()
    {
        if (currentPopup != null)
        {
            currentPopup.SendMessage("OnEscape", SendMessageOptions.DontRequireReceiver);
        }
        else if (currentScene != null)
        {
            currentScene.SendMessage("OnEscape", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            Debug.LogWarning("Escape : Does not response any scene or popup.");
        }
    }
    public static void OnWillLeaveScene()
    {
        SetCurtain(currentScene, true);
        currentScene.SendMessage("OnWillLeaveScene", SendMessageOptions.DontRequireReceiver);
    }
    public static void OnDidLeaveScene(GameObject nextScene)
    {
        currentScene.SendMessage("OnLeaveScene");
        currentScene.SetActive(false);

        // 히스토리에 추가.
        if (!moveBackward) {
            if (allowOverLap || currentScene != nextScene) {
                _sceneHistory.Add(currentScene.name);
            }
        }

        if (onSceneLeaved != null) {
            onSceneLeaved();
        }
    }

    public static void OnWillEnterScene(object param)
    {
        currentScene.SetActive(true);
        Debugger.AssertInspector(GetHandler(currentScene));

        currentScene.SendMessage("DoDataExchange");
        currentScene.SendMessage("OnEnterScene", param == null ? currentScene : param);

        PlayerPrefs.Save();

        // 이벤트. 씬이 전환 되었음을 알리는 이벤트를 넘기도록...
        if (onSceneEntered != null) {
            onSceneEntered();
        }
    }

    public static void OnDidEnterScene()
    {
        currentScene.SendMessage("OnDidEnterScene", SendMessageOptions.DontRequireReceiver);

        if (IsPopupOpen() == false) {
            SetCurtain(currentScene, false);
        }

        if (!hasEnteredFirstScene) {
#if UNITY_IPHONE || UNITY_ANDROID || UNITY_EDITOR
            float boottime = Time.realtimeSinceStartup;
            DWATTHelper.logEvent("BootTime", new object[]
            {
                boottime.ToString(),
                String.Empty
            });
            PlayerPrefs.SetFloat("boottime", boottime);
#endif
            hasEnteredFirstScene = true;
        }
    }

    static IEnumerator ChangeSceneCoroutine(string sceneName, object param = null)
    {
        Debug.Log("=============== [ " + sceneName + " ] ===============");

        Debugger.Assert(_sceneCache.ContainsKey(sceneName), "'" + sceneName + "' scene not found.");

        GameObject nextScene = _sceneCache[sceneName];

        Transition curTransition = _transition;

        if (!UncleBill.IsRich) {
            string condition = null;
            bool isInNormal = true;
            if (PriveLio.Context.AdManager.IsPossibleToShowInterstitial(sceneName, true)) {
                condition = sceneName;
                isInNormal = true;
            }
            else if (currentScene != null && PriveLio.Context.AdManager.IsPossibleToShowInterstitial(currentScene.name, false)) {
                condition = currentScene.name;
                isInNormal = false;
            }

            if (condition != null) {
            
                curTransition = _transitionDic["Interstitial"];
                var interstitialTransition = (curTransition as InterstitialTransition);
                interstitialTransition.SetCond(condition,isInNormal);

            }
        
        }

        if (currentScene != null) {
            yield return TaskManager.StartCoroutine(curTransition.TranslateOut(SceneChangeTime * 0.5f, nextScene));
        }
        currentScene = nextScene;

        yield return TaskManager.StartCoroutine(curTransition.TranslateIn(SceneChangeTime * 0.5f, param));
    }
    static IEnumerator LoadAdditiveScene(string sname, float minTranstionSec) {

        string curScene = SceneManager.GetActiveScene().name;

        AsyncOperation _async = SceneManager.LoadSceneAsync(sname, LoadSceneMode.Additive);

        if(minTranstionSec > 0.0f)
        {
            _async.allowSceneActivation = false;

            float loadingTime = 0.0f;
            float minProgress = 0.0f;
            while (minTranstionSec > 0.0 && minProgress < 0.9f)
            {
                // 로딩 프로그레스바는 100퍼센트까지 나와야 끝이나므로
                // 계산식을 보정하겠습니다.
                LoadingProgress = Mathf.Clamp01(minProgress * 1.11111f);

                yield return 0;
                loadingTime += Time.deltaTime;
                minProgress = Mathf.Min(loadingTime / minTranstionSec, _async.progress);
            }

            _async.allowSceneActivation = true;
            LoadingProgress = 1.0f;
        }

        while (!_async.isDone) yield return 0;

        UnityEngine.SceneManagement.Scene nextScene = SceneManager.GetSceneByName(sname);
        if (nextScene.IsValid())
        {
            if (currentScene != null) {

                yield return TaskManager.StartCoroutine(_transition.TranslateOut(SceneChangeTime * 0.5f, null));
                currentScene = null;
            }

            SceneManager.SetActiveScene(nextScene);

            // 풀 초기화
            BMPool.Clear();

            // 트윈 초기화
            Holoville.HOTween.HOTween.Complete();

            SceneManager.UnloadScene(curScene);

            // 로딩후 안쓰는 에셋 정리
            Resources.UnloadUnusedAssets();
        }
        else
        {
            Debug.LogError("nextScene IsValid false");
        }
    }

    static IEnumerator ChangeUnitySceneCoroutine(string uSceneName, string sceneName, object param = null, string loadingScene = "Loading") {
        LoadingProgress = 0.0f;

        if (loadingScene != "PASS") {
            yield return TaskManager.StartCoroutine(LoadAdditiveScene(loadingScene, 0.0f));
        }

        yield return TaskManager.StartCoroutine(LoadAdditiveScene(uSceneName, SceneChangeTime * 2.0f));

        Debugger.Assert(currentScene == null);
        ChangeTo(sceneName, param);
    }

    static void TurnOnCamera(GameObject scene, bool isOn)
    {
        Camera cam = FindCameraForObject(scene);
        cam.enabled = isOn;
        SetCurtain(scene, false);
    }

    public static bool SupportsFastBlur()
    {
        return !SystemInfo.graphicsDeviceName.ToLower().Contains("adreno");
    }

    public static void SetBlur(Camera cam, bool on)
    {
        if (SupportsFastBlur()) {
            Blur blur = cam.GetComponent<Blur>();
            if (on) {
                if (blur == null) {
                    blur = cam.gameObject.AddComponent<Blur>();
                }

                blur.downsample = 2;
                blur.blurShader = Shader.Find("Hidden/FastBlur");
                blur.blurSize = 0;
                blur.blurIterations = 1;

                Holoville.HOTween.HOTween.Kill(blur);
                Holoville.HOTween.HOTween.To(blur, 0.3f, "blurSize", 9);
                Holoville.HOTween.HOTween.To(blur, 0.3f, "blurIterations", 3);
                blur.enabled = true;
            }
            else {
                if (blur != null) {
                    Holoville.HOTween.HOTween.Kill(blur);
                    Holoville.HOTween.HOTween.To(blur, 0.3f,
                        new Holoville.HOTween.TweenParms().Prop("blurSize", 0).OnComplete((Holoville.HOTween.TweenEvent twevent) => {
                            blur.enabled = false;
                        }));
                    Holoville.HOTween.HOTween.To(blur, 0.3f, "blurIterations", 1);
                }
            }
        }
        else {
            if (on) {
                if (blurReplacement == null) {
                    GameObject blurPrefab = Resources.Load("messageBlock") as GameObject;
                    blurReplacement = GameObject.Instantiate(blurPrefab);
                    blurReplacement.name = "blurReplacement";
                }

                blurReplacement.SetActive(true);
                MessageBlock mb = blurReplacement.GetComponent<MessageBlock>();
                mb.fadeTarget = 0.85f;
                mb.Show(cam);
            }
            else {
                Debugger.Assert(blurReplacement != null);
                if (blurReplacement == null) return;

                blurReplacement.SetActive(false);

            }
        }
    }

    public static void SetBlur(Camera cam, bool on, Color color) {
        SetBlur(cam, on);

        if (blurReplacement != null) {
            MessageBlock mb = blurReplacement.GetComponent<MessageBlock>();
            mb.SetPlaneColor(color);
        }
    }

    private class PopupItem {
        public GameObject popup;
        public bool hasShown;
        public object param;
        public Action<object> callback;
        public Queue<PopupItem> queue = new Queue<PopupItem>();

        public PopupItem(PopupItem item) {
            item.CopyTo(this);
        }
        public PopupItem(GameObject _popup, object _param, Action<object> _callback) {
            popup = _popup;
            param = _param;
            callback = _callback;
            hasShown = false;
        }

        /// <summary>
        /// 큐에 대기 중인 팝업이 있는지 확인.
        /// </summary>
        public bool HasNext {
            get { return queue.Count > 0; }
        }

        /// <summary>
        /// 큐에 팝업을 대기시킨다.
        /// </summary>
        public void Append(PopupItem item) {
            queue.Enqueue(item);
        }

        /// <summary>
        /// 다음으로 보여줄 대기 팝업을 가져온다.
        /// </summary>
        public void Next() {
            if (queue.Count == 0) return;
            hasShown = false;
            queue.Dequeue().CopyTo(this);
        }

        /// <summary>
        /// 자신을 다른 팝업에 복제.
        /// </summary>
        public void CopyTo(PopupItem item) {
            item.popup = this.popup;
            item.param = this.param;
            item.callback = this.callback;
            item.hasShown = this.hasShown;
        }
    }

    // Scene 캐시
    private const string kGameSceneName = "GameScene";
    private const string kPopupWndName = "PopupWnd";
    private const string kUIOverlayName = "UIOverlay";
    private static GameObject currentScene;
    private static GameObject currentPopup;
    private static GameObject blurReplacement;
    private static bool hasEnteredFirstScene = false;

    private static Dictionary<string, GameObject> _sceneCache = new Dictionary<string, GameObject>();
    private static Dictionary<string, GameObject> _popupCache = new Dictionary<string, GameObject>();
    private static Dictionary<string, GameObject> _overlayCache = new Dictionary<string, GameObject>();
    private static Stack<PopupItem> _popupStack = new Stack<PopupItem>();
    private static CircularQuene<string> _sceneHistory = new CircularQuene<string>(10);

    // Private Variables 
    private const float ESCAPE_TIME_INTERVAL = 1.0f; //! 이거보다 짧게 터치하면 이전장면으로 돌아가는 현상.

    private static float popupBaseDepth = 0.0f;
    private static float sceneChangeTime = 1.0f;     //! 씬 전환 시간
    private static float passTime = 0;

    public static bool moveBackward = false;
    private static Transition _transition = new FadeTransition();
    public static bool allowOverLap = true;

    // 이벤트
    public static Action onSceneEntered = null;
    public static Action onSceneLeaved = null;
    public static Action onPopupOpened = null;
    public static Action onPopupClosed = null;

    /// <summary>
    /// Lookup Dictionary for transition table
    /// </summary>
    private static Dictionary<string, Transition> _transitionDic = new Dictionary<string, Transition>()
    {
        { "Fade", new FadeTransition() },
        { "Delay", new DelayTransition() },
        { "Spotlight", new SpotlightTransition() },
        { "StarSpotlight", new StarSpotlightTransition() },
        { "HexagonSpotlight", new HexagonSpotlightTransition() },
        { "Custom", new CustomTransition() },
        { "Interstitial", new InterstitialTransition() },
    };
}
