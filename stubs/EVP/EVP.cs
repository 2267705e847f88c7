// Stand-in for the vehicle physics plug-in (namespace EVP): the fields and calls the game's scripts
// use. It drives no vehicle and moves no camera.
using UnityEngine;

namespace EVP
{
    public class VehicleCameraController : MonoBehaviour
    {
        public enum Mode { SmoothFollow, Fixed, TouchDrag }

        [System.Serializable]
        public class SmoothFollowSettings
        {
            public float height = 3f;
            public float viewHeightRatio = 0.5f;
        }

        public Transform target, targetFixedPosition, targetFrontView, boardingPosition;
        public Mode mode = Mode.SmoothFollow;
        public bool fixedToggle;
        public SmoothFollowSettings smoothFollowSettings = new SmoothFollowSettings();
    }

    public class VehicleStandardInput : MonoBehaviour
    {
        public float steerInput, throttleInput, brakeInput, handbrakeInput;

        public void ZeroAll()
        {
            steerInput = throttleInput = brakeInput = handbrakeInput = 0f;
        }
    }

    public class VehicleViewConfig : MonoBehaviour
    {
        public Transform driverView, frontView, boardingView;
        public Transform[] boardingPoints, deboardingPoints;
    }
}
