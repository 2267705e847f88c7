/*
 * Points the vehicle camera controller at the player's car and cycles the controller between two
 * modes. SetCamera copies the car transform and three view transforms from the car's
 * VehicleViewConfig into the controller, and does nothing when no player exists. ChangeCamera and
 * ResetCamera only switch the controller's mode, and they keep currentCameraMode in step with it.
 */
using UnityEngine;
using EVP;
using System;

#region Creation/Beginning


[Serializable]
[RequireComponent(typeof(GameHudOld))]
public class CameraCycles : MonoBehaviour {
    public VehicleCameraController cameraController;

    /// <summary>
    /// Mode index that CameraRotateButton also reads: touch dragging may start only while it is 0,
    /// which is smooth follow.
    /// </summary>
    internal int currentCameraMode = 0;
    internal GameObject playerCar
    {
        get
        {
            return CustomUnitySingleton<GameHudOld>.Instance.player;
        }
    }
 
    internal void SetCamera()
    {
        if (playerCar != null)
        {
            cameraController.target = playerCar.transform;
            cameraController.targetFixedPosition = playerCar.GetComponent<VehicleViewConfig>().driverView.transform;
            cameraController.targetFrontView = playerCar.GetComponent<VehicleViewConfig>().frontView.transform;
            cameraController.boardingPosition = playerCar.GetComponent<VehicleViewConfig>().boardingView.transform;
        }
    }

    internal void ResetCamera ()
    {
        currentCameraMode = 0;
        cameraController.mode = VehicleCameraController.Mode.SmoothFollow;
    }

    #endregion

    public void ChangeCamera()
    {
        // Two-step cycle: 0 becomes 1, and 1 or any larger value becomes 0.
        if(currentCameraMode < 1)
        {
            currentCameraMode++;
        }
        else
        {
            currentCameraMode = 0;
        }

        switch (currentCameraMode)
        {
            case 0:
                cameraController.mode = VehicleCameraController.Mode.SmoothFollow;
                break;

            case 1:
                // fixedToggle is cleared each time before the controller enters Fixed mode.
                cameraController.fixedToggle = false;
                cameraController.mode = VehicleCameraController.Mode.Fixed;
                break;
        }
    }
}
