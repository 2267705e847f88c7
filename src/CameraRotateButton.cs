/*
 * Lets a drag gesture orbit the camera around the player's car, and lets the motion coast after
 * release. The drag handlers only record pointer positions and the pressed flag. Each frame,
 * Update reads them, switches the camera controller to TouchDrag, and calls move to turn the pivot
 * targetTransform about Y and raise or lower the camera. After release, the accumulated drag speed
 * keeps the pivot spinning for easeOutTime seconds while damping shrinks that speed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class CameraRotateButton : BaseUIButtonScript,
    IBeginDragHandler,
    IDragHandler,
    IEndDragHandler
{
    internal bool isPressed;
    public Transform targetTransform;
    public Transform cameraTransform;
    /// <summary>
    /// Converts pixel drag distance into degrees of yaw (x) and vertical camera offset (y).
    /// </summary>
    public Vector2 sensitivity = new Vector2(0.08f, 0.005f);
    public float speedDefault = 0.1f;
    [Range(0f, 1f)]
    public float speedDamp = 0.96f;
    public float speedMultiply = 0.03f;
    /// <summary>
    /// Clamp range for the camera's local Y, with x as the minimum and y as the maximum.
    /// </summary>
    public Vector2 targetYLimit;
    private Vector2 touchPosition;
    private Vector2 currentTouch;
    private float speedX;
    private float speedY = 0;
    public Vector2 defaultSpeed = new Vector2(0.1f, 0.002f);
    /// <summary>
    /// Direction of the last horizontal drag larger than 0.1 pixels, either +1 or -1, so the coast
    /// keeps spinning the same way.
    /// </summary>
    private float directionSpin = 1;
    internal float easeOutTime = 1;
    private float mTime = 0;

    void Start()
    {
        targetTransform.position = CustomUnitySingleton<GameHudOld>.Instance.player.transform.position;
        cameraTransform.LookAt(targetTransform.position);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (CustomUnitySingleton<GameHudOld>.hasInstance)
        {
            // With a HUD present, dragging starts only when not boarding and in camera mode 0;
            // without a HUD it always starts.
            if (!CustomUnitySingleton<GameHudOld>.Instance.boarding && CustomUnitySingleton<GameHudOld>.Instance.cameraCycles.currentCameraMode == 0)
            {
                isPressed = true;
                touchPosition = eventData.position;
            }
        }
        else
        {
            isPressed = true;
            touchPosition = eventData.position;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        currentTouch = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isPressed = false;
    }

    void Update()
    {
        if (CustomUnitySingleton<GameHudOld>.hasInstance)
        {
            targetTransform.position = CustomUnitySingleton<GameHudOld>.Instance.player.transform.position;
        }
        mTime += 0.01f;
        // Damping runs every frame, so at 0.96 a speed falls to about 0.09 of its value after 60
        // frames.
        speedX *= speedDamp;
        speedY *= speedDamp;
        if (isPressed)
        {
            CustomUnitySingleton<GameHudOld>.Instance.cameraCycles.cameraController.mode = EVP.VehicleCameraController.Mode.TouchDrag;
            move(sensitivity.x * (currentTouch.x - touchPosition.x), sensitivity.y * (currentTouch.y - touchPosition.y));
            // Horizontal speed adds absolute distance and keeps its sign in directionSpin;
            // vertical speed keeps its own sign.
            speedX += Mathf.Abs(currentTouch.x - touchPosition.x);
            speedY += (currentTouch.y - touchPosition.y);
            if (Mathf.Abs(currentTouch.x - touchPosition.x) > 0.1f)
            {
                directionSpin = Mathf.Sign((currentTouch.x - touchPosition.x));
            }
            // Moving the reference point makes the next frame count only new movement; easeOutTime
            // then restarts a one-second coast.
            touchPosition = currentTouch;
            easeOutTime = 1;
        }
        else if (easeOutTime > 0)
        {
            easeOutTime -= Time.deltaTime;
            // Yaw is a base defaultSpeed.x plus the damped drag speed, in the last direction;
            // vertical motion is a slow sine-cosine bob driven by mTime plus the damped vertical
            // speed.
            move((defaultSpeed.x + sensitivity.x * speedX * speedMultiply) * directionSpin, defaultSpeed.y * Mathf.Sin((mTime * 0.4f)) * Mathf.Cos(mTime * 0.3f + 1) + sensitivity.y * speedY * speedMultiply);
        }
    }

    public void move(float dX, float dY)
    {
        targetTransform.transform.shiftEulerY(dX);
        // dY is negated, so an upward drag lowers the camera.
        cameraTransform.transform.shiftPositionY(-dY);
        cameraTransform.transform.localPosition = new Vector3(cameraTransform.transform.localPosition.x, Mathf.Clamp(cameraTransform.transform.localPosition.y, targetYLimit.x, targetYLimit.y), cameraTransform.transform.localPosition.z);
        // Aims at a point above the pivot at the smooth-follow height times viewHeightRatio.
        cameraTransform.LookAt(targetTransform.transform.position + Vector3.up * CustomUnitySingleton<GameHudOld>.Instance.cameraCycles.cameraController.smoothFollowSettings.height * CustomUnitySingleton<GameHudOld>.Instance.cameraCycles.cameraController.smoothFollowSettings.viewHeightRatio);
    }
}
