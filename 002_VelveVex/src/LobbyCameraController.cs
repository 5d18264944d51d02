/*
 * Moves the lobby camera from input events sent to this object as the UI camera's fall-through
 * target. A press picks a camera state from the lobby's state and the touch count, drags then add
 * to a pending rotation or pinch-zoom amount, and Update eases those amounts into the pivot
 * rotation, the lobby's general rotation or the camera distance. Start finds the main camera and
 * scene objects and must run before input arrives, and SetLobby must be called before presses or
 * zoom take effect. Clicks raycast into the scene and pass the hit object to the lobby.
 */
using UnityEngine;

public class LobbyCameraController : MonoBehaviour
{ 
    #region enum
    enum eCamState
    {
        Idle,
        RotateLobby,
        ZoomLobby,
        SelectObject,
        RotateUnit
    }
    #endregion

    /// <summary>
    /// Set through SetLobby; while null, OnPress logs an error and zoom easing does nothing.
    /// </summary>
    private Lobby lobby = null;
    private Camera mainCamera;
    private Vector3 cameraStartPos;
    private Vector3 cameraStartRot;

    bool enableDrag = true;

    /// <summary>
    /// Minimum and maximum camera distance from the pivot point raised to height 2, enforced by
    /// ZoomLobbyCam.
    /// </summary>
    public float ZOOM_IN = 6.0f;
    public float ZOOM_OUT = 14.0f;

    eCamState camState = eCamState.Idle;

    private GameObject camPivot;
    private GameObject camPivotEnd;

    private Blur blur = null;
    private MobileBloom bloom;

    private GameObject directionalLight = null;
    private GameObject directionalLight2 = null;

    /// <summary>
    /// Amounts still to apply; each frame a fraction is applied and subtracted, giving a smooth
    /// ease-out.
    /// </summary>
    float targetDampRotate = 0.0f;
    float targetDampZoom = 0.0f;

    /// <summary>
    /// Last pinch distance in pixels; -1 means none has been measured yet.
    /// </summary>
    float lastMultiDist = -1.0f;

    public float RotateForce = 0.25f;
    public float RotateDamp = 9.0f;
    public float ZoomForce = 1f;
    public float ZoomDamp = 8.0f;

    public void InitLobbyCamera()
    {
        mainCamera.transform.position = cameraStartPos;
        mainCamera.transform.eulerAngles = cameraStartRot;

        camState = eCamState.Idle;
    }


    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        // Captured so InitLobbyCamera can restore the starting view.
        cameraStartPos = mainCamera.transform.position;
        cameraStartRot = mainCamera.transform.eulerAngles;
        // Input not handled by UI widgets comes to this object, which is how OnPress, OnDrag,
        // OnClick and OnScroll get called.
        UICamera.fallThrough = this.gameObject;

        AudioListener audioListener = mainCamera.GetComponent<AudioListener>();
        if (audioListener != null)
        {
            GameObject.Destroy(audioListener);
        }

        camPivot = GameObject.Find("lobby_Camera");
        camPivotEnd = new GameObject("lobby_Camera_End");
        camPivotEnd.transform.parent = camPivot.transform;
        Vector3 camTargetPos = camPivot.transform.position;
        camTargetPos.y = 2f;
        Vector3 direction = (this.transform.position - camTargetPos).normalized * ZOOM_OUT;
        camPivotEnd.transform.position = camTargetPos + direction;

        if (blur == null)
        {
            blur = this.gameObject.GetComponent<Blur>();
            if (blur == null)
            {
                blur = this.gameObject.AddComponent<Blur>();
            }
            // Blur starts off; SetBlur switches it.
            blur.enabled = false;
        }

        if (bloom == null)
        {
            bloom = this.gameObject.GetComponent<MobileBloom>();
            if (bloom == null)
            {
                bloom = this.gameObject.AddComponent<MobileBloom>();
            }
        }

        if (directionalLight == null)
        {
            directionalLight = GameObject.Find("Directional light");
            if (directionalLight != null)
            {
                // The lights are parented at this object's origin so they move with it; the first
                // is then aimed at the world origin.
                directionalLight.transform.parent = this.transform;
                directionalLight.transform.localPosition = Vector3.zero;

                // 중앙을 바라고 있다. 
                directionalLight.transform.LookAt(Vector3.zero);
            }
        }

        if (directionalLight2 == null)
        {
            directionalLight2 = GameObject.Find("Directional light2");
            if (directionalLight2 != null)
            {
                directionalLight2.transform.parent = this.transform;
                directionalLight2.transform.localPosition = Vector3.zero;
            }
        }

        GameObject cam_target = GameObject.Find("CamTarget");

        if (cam_target != null)
        {
            // CamTarget is moved to the pivot position; a missing one is only logged.
            cam_target.transform.position = camPivot.transform.position;
        }
        else
        {
            NDebug.LogError("CamTarget이 없습니다.");
        }

    }

    // Update is called once per frame
    void Update()
    {
        UpdateSmoothDampingDragRotate();

        UpdateSmoothDampingDragZoom();
    }

    void OnScroll(float delta)
    {
        //delta 값이 + - 가 나온다.

    }

    void OnPress(bool state)
    {
        if (lobby == null)
        {
            NDebug.LogError("Lobby is null");
            return;
        }

        if (state == true)
        {
            // Only the Lobby and OpenGeneralInfo states set a camera state; release does not reset
            // it, so the last state persists.
            Lobby.eLobbyState lobbyState = lobby.GetLobbyState();
            switch (lobbyState)
            {
                case Lobby.eLobbyState.Lobby:
                    {
                        if (Input.touchCount > 1)
                        {
                            camState = eCamState.ZoomLobby;
                        }
                        else
                        {
                            camState = eCamState.RotateLobby;
                        }
                    }
                    break;
                case Lobby.eLobbyState.OpenGeneralInfo:
                    {
                        camState = eCamState.RotateUnit;
                    }
                    break;
            }
        }
    }

    void OnClick()
    { 
        Vector3 inputPosition = GetInputPoint();
        RaycastHit hit;
        bool ishit = PickObject(inputPosition, out hit);
        if (ishit)
        {
            // The state is SelectObject only during the call and then Idle, so leftover rotation
            // stays pending until a rotate state returns.
            camState = eCamState.SelectObject;
            SelectLobbyObj(hit.collider.gameObject);
            camState = eCamState.Idle;            
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (enableDrag == false)
        {
            return;
        }

        if (camState == eCamState.RotateLobby || camState == eCamState.RotateUnit)
        {
            // Drag pixels become pending degrees; e.g. a 40-pixel drag with RotateForce 0.25 adds
            // 10.
            targetDampRotate += delta.x * RotateForce;
        }
        else if (camState == eCamState.ZoomLobby)
        {
            CameraZoomDrag();
        }
    }

    public Vector3 GetInputPoint()
    {
        // Exactly one touch uses its position; otherwise, including multi-touch, the mouse
        // position is used.
        if (Input.touchCount == 1)
        {
            return (Vector3)Input.GetTouch(0).position;
        }
        return Input.mousePosition;
    }

    // 화면상에 선택할 object를 집는다.
    public bool PickObject(Vector3 position, out RaycastHit hit)
    {
        Ray ray = mainCamera.ScreenPointToRay(position);

        // Hits any collider within 100 units of the camera.
        return Physics.Raycast(ray, out hit, 100f);
    }

    public void SetLobby(Lobby _lobby)
    {
        lobby = _lobby;
    }

    void RotateLobbyCam(float delta)
    {
        camPivot.transform.Rotate(0, delta, 0f);
    }

    void RotateUnit(float delta)
    {
        // Negated so the general turns opposite to the lobby pivot for the same drag.
        lobby.RotateGeneral(-delta);
    }

    void LookPivot()
    {
        if (directionalLight != null)
        {
            directionalLight.transform.LookAt(camPivot.transform);
        }
    }

    void ZoomLobbyCam(float delta)
    {
        Vector3 camTargetPos = camPivot.transform.position;
        // The zoom target is the pivot's x and z at a fixed height of 2.
        camTargetPos.y = 2f;

        Vector3 camPos = mainCamera.transform.position;
        Vector3 direction = (camPos - camTargetPos).normalized;
        // Positive delta moves the camera away from the target, negative moves it closer.
        Vector3 newCamPos = camPos + direction * delta;

        float dist = Vector3.Distance(camTargetPos, newCamPos);
        if (newCamPos.y < camTargetPos.y)
        {
            newCamPos.y = camTargetPos.y;
        }

        // Out of range, the step is dropped and the camera is put at the limit along its current
        // direction; e.g. ZOOM_IN 6, distance 6.5 and delta -1 give 5.5, so it is placed at 6.
        if (dist < ZOOM_IN)
        {
            newCamPos = (camPos - camTargetPos).normalized * ZOOM_IN + camTargetPos;
        }
        else if (dist > ZOOM_OUT)
        {
            newCamPos = (camPos - camTargetPos).normalized * ZOOM_OUT + camTargetPos;
        }

        mainCamera.transform.position = newCamPos;
    }

    void CameraZoomDrag()
    {
        // With fewer than two touches lastMultiDist is left unchanged.
        if (Input.touchCount < 2)
        {// 손가락이 1개일때 
            return;
        }

        float dist = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
        // The first measurement and jumps of 100 pixels or more only record the distance; e.g.
        // fingers going from 200 to 230 pixels give d 30, so targetDampZoom drops by 0.9 with
        // ZoomForce 1, moving the camera closer.
        if (Mathf.Abs(lastMultiDist - dist) < 100.0f && lastMultiDist > 0.0f)
        {
            float d = dist - lastMultiDist;

            //삼성 갤럭시 노트2 같은경우에는 Dist 의 변화가 300 단위로 큰편 
            targetDampZoom -= d * 0.03f * ZoomForce;
        }
        lastMultiDist = dist;
    }


    void SelectLobbyObj(GameObject target)
    {
        lobby.SelectLobbyObject(target);
    }

    void CameraEffectComplete()
    {
        lobby.CameraEffectComplete();
    }

    public void SetBlur(bool active)
    {
        blur.enabled = active;
    }

    public void SetCameraDrag(bool enable)
    {
        enableDrag = enable;
    }

    void UpdateSmoothDampingDragRotate()
    {
        if (targetDampRotate != 0.0f)
        {
            float delta = targetDampRotate;
            // Fraction applied this frame, capped at 1; e.g. at 60 fps 0.0167 times 9 is about
            // 0.15, so 10 pending degrees apply 1.5 and leave 8.5.
            float damp = Time.deltaTime * RotateDamp;
            if (damp > 1.0f)
            {
                damp = 1.0f;
            }
            delta = delta * damp;
            targetDampRotate = targetDampRotate - delta;
            // In other states the pending amount is still consumed but not applied.
            if (camState == eCamState.RotateLobby)
            {
                RotateLobbyCam(delta);
            }
            else if (camState == eCamState.RotateUnit)
            {
                RotateUnit(delta);
            }
        }
    }

    void UpdateSmoothDampingDragZoom()
    {
        if (lobby == null)
        {
            return;
        }

        Lobby.eLobbyState lobbyState = lobby.GetLobbyState();
        // Zoom eases only in the Lobby state; in any other state pending zoom is discarded.
        if (lobbyState == Lobby.eLobbyState.Lobby)
        {
            if (targetDampZoom != 0.0f)
            {
                float delta = targetDampZoom;
                float damp = Time.deltaTime * ZoomDamp;
                if (damp > 1.0f)
                {
                    damp = 1.0f;
                }
                delta = delta * damp;
                targetDampZoom = targetDampZoom - delta;
                ZoomLobbyCam(delta);
            }
        }
        else
        {
            targetDampZoom = 0.0f;
        }
    }
}
