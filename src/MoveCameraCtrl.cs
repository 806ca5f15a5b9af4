/*
 * Moves the main camera's parent sideways while one of four arrow buttons is held down, keeping it
 * inside a box on the ground plane. Each button handler only sets a direction and a moving flag.
 * Update then steps the pivot every frame while moving is true. Init must run first; it records
 * the camera's yaw and enables input.
 */
using UnityEngine;

public class MoveCameraCtrl : MonoBehaviour {
    public UIButton btnLeft;
    public UIButton btnRight;
    public UIButton btnUp;
    public UIButton btnDown;

    public UIPanelBase contentPanel;

    public float moveSpeed = 10;
    public Vector3 dragBoundaryMin;
    public Vector3 dragBoundaryMax;
    private Vector3 moveDir = Vector3.zero;

    private Transform camPivot;
    private Camera cam;
    private float degY;
    private bool moving = false;
    public bool inited;

    void Awake() {
        // If several cameras carry the MainCamera tag, the last one found wins. Its parent is what
        // moves, so the camera itself needs a parent.
        foreach(Camera c in Camera.allCameras) {
            if(c.tag.Equals("MainCamera")) {
                cam = c;
                camPivot = c.transform.parent;
            }
        }
    }

    void Start() {
        btnLeft.SetInputDelegate(OnLeft);
        btnRight.SetInputDelegate(OnRight);
        btnUp.SetInputDelegate(OnUp);
        btnDown.SetInputDelegate(OnDown);
    }

    public void Init() {
        inited = true;
        // The yaw is read only once, here. Directions keep following this angle even if the camera
        // later turns.
        degY = cam.transform.localEulerAngles.y;
    }

    void OnLeft(ref POINTER_INFO ptr) {
        if (!inited) { return; }
        // Press or drag starts movement and sets the direction. Tap, release or sliding off stops
        // it. Other events change nothing.
        switch (ptr.evt) {
            case POINTER_INFO.INPUT_EVENT.PRESS:
            case POINTER_INFO.INPUT_EVENT.DRAG:
                moving = true;
                // Right is yaw plus 90 degrees, projected on the XZ plane, and left is its
                // negation. At yaw 0, right is (1,0,0) and left is (-1,0,0).
                moveDir = new Vector3(Mathf.Sin((degY + 90.0f) * Mathf.Deg2Rad), 0.0f, Mathf.Cos((degY + 90.0f) * Mathf.Deg2Rad)) * -1;
                break;
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
            case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
                moving = false;
                break;
        }
    }

    void OnRight(ref POINTER_INFO ptr) {
        if (!inited) { return; }
        switch (ptr.evt) {
            case POINTER_INFO.INPUT_EVENT.PRESS:
            case POINTER_INFO.INPUT_EVENT.DRAG:
                moving = true;
                moveDir = new Vector3(Mathf.Sin((degY + 90.0f) * Mathf.Deg2Rad), 0.0f, Mathf.Cos((degY + 90.0f) * Mathf.Deg2Rad));
                break;
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
            case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
                moving = false;
                break;
        }
    }

    void OnUp(ref POINTER_INFO ptr) {
        if (!inited) { return; }
        switch (ptr.evt) {
            case POINTER_INFO.INPUT_EVENT.PRESS:
            case POINTER_INFO.INPUT_EVENT.DRAG:
                moving = true;
                // Up is the camera's forward direction flattened onto the ground: yaw 0 gives
                // (0,0,1), yaw 90 gives (1,0,0).
                moveDir = new Vector3(Mathf.Sin((degY) * Mathf.Deg2Rad), 0.0f, Mathf.Cos((degY) * Mathf.Deg2Rad));
                break;
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
            case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
                moving = false;
                break;
        }
    }

    void OnDown(ref POINTER_INFO ptr) {
        if (!inited) { return; }
        switch (ptr.evt) {
            case POINTER_INFO.INPUT_EVENT.PRESS:
            case POINTER_INFO.INPUT_EVENT.DRAG:
                moving = true;
                moveDir = new Vector3(Mathf.Sin((degY) * Mathf.Deg2Rad), 0.0f, Mathf.Cos((degY) * Mathf.Deg2Rad)) * -1;
                break;
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
            case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
                moving = false;
                break;
        }
    }

    /// <summary>
    /// Lerp from x to x plus dir.x at t equal to deltaTime times moveSpeed moves by dir times t,
    /// with t capped at 1. At 0.02 s and speed 10, the step is 0.2 units. The result is then
    /// clamped to the x and z bounds, and y is left unchanged.
    /// </summary>
    void SimpleMove(Vector3 dir) {
        Vector3 pos = camPivot.localPosition;
        pos.x = Mathf.Lerp(pos.x, pos.x + dir.x, Time.deltaTime*moveSpeed);
        pos.z = Mathf.Lerp(pos.z, pos.z + dir.z, Time.deltaTime*moveSpeed);
        pos.x = Mathf.Clamp(pos.x, dragBoundaryMin.x, dragBoundaryMax.x);
        pos.z = Mathf.Clamp(pos.z, dragBoundaryMin.z, dragBoundaryMax.z);
        camPivot.localPosition = pos;
    }

    void Update() {
        if(!moving) {
            return;
        }
        SimpleMove(moveDir);
    }

    public void ShowPanel() {
        contentPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
    }
}
