/*
 * Runs a sequence in which two cars are driven one after another onto a truck, and then the truck
 * itself is driven. InitAll puts both cars at their spawn points, freezes the truck and gives
 * control to car 1. Each Next call hides the car that was just driven, shows its dummy and passes
 * control on: first to car 2, then to the truck. While state is 0 or 1, Update holds the truck,
 * the trailer and the idle car still every frame. Release unfreezes the truck and puts both cars
 * back at their spawn points.
 */
using UnityEngine;

public class MultiCarTruck : MonoBehaviour
{
    public EVP.VehicleCameraController camV;

    public Transform car1pos;
    public Transform car2pos;


    public EVP.VehicleStandardInput inputVTruck;
    public EVP.VehicleStandardInput inputVCar1;
    public EVP.VehicleStandardInput inputVCar2;

    public Rigidbody truckRB;
    public Rigidbody trailerRB;

    public GameObject ramp;


    public GameObject currentCar1;
    public GameObject currentCar2;

    public Rigidbody car1RB;
    public Rigidbody car2RB;

    public GameObject trigger1;
    public GameObject trigger2;

    public GameObject car1Dummy;
    public GameObject car2Dummy;

    private enum Target { car1, car2, truck };
    /// <summary>
    /// Step of the sequence: 0 means car 1 is driving, 1 means car 2, and 2 means the truck.
    /// InitAll sets it to 0 and Next moves it forward.
    /// </summary>
    public int state;

    public GameObject text;


    private void OnEnable()
    {
    }

    public void Release()
    {
        ActivateTruck();
        InitializeCars();
        inputVCar1.enabled = true;
        inputVCar2.enabled = true;
        // Velocities are cleared after ActivateTruck has lifted the truck and trailer, so they
        // start from rest.
        truckRB.angularVelocity = truckRB.velocity = trailerRB.angularVelocity = trailerRB.velocity = Vector3.zero;
    }

    private void Update()
    {
        // Reapplied every frame, so the truck and the car that is waiting cannot drift while the
        // other car is driven.
        if (state == 0)
        {
            inputVCar2.ZeroAll();
            truckRB.angularVelocity = truckRB.velocity = trailerRB.angularVelocity = trailerRB.velocity = Vector3.zero;
            inputVCar1.enabled = true;
            inputVCar2.enabled = false;
            car2RB.angularVelocity = car2RB.velocity = Vector3.zero;
            text.SetActive(true);
        }
        else if (state == 1)
        {
            inputVCar1.ZeroAll();
            truckRB.angularVelocity = truckRB.velocity = trailerRB.angularVelocity = trailerRB.velocity = Vector3.zero;
            inputVCar1.enabled = false;
            inputVCar2.enabled = true;
            car1RB.angularVelocity = car1RB.velocity = Vector3.zero;
            text.SetActive(true);
        }
    }

    public void InitAll()
    {
        InitializeCars();
        SwitchControlTo(Target.car1);
        // Set after SwitchControlTo, so the next Next call goes from 0 to 1 and hands control to
        // car 2.
        state = 0;
    }

    private void SwitchControlTo(Target tar)
    {
        // Both car inputs are turned off first, so only the car chosen below ends up enabled; the
        // truck case leaves both off.
        inputVCar1.enabled = false;
        inputVCar2.enabled = false;
        switch (tar)
        {
            case Target.car1:
                DeactivateTruck();
                camV.target = currentCar1.transform;
                inputVCar1.enabled = true;
                inputVCar2.enabled = false;
                car1RB.angularVelocity = car1RB.velocity = car2RB.angularVelocity = car2RB.velocity = Vector3.zero;
                trigger1.SetActive(true);
                trigger2.SetActive(false);
                break;

            case Target.car2:
                DeactivateTruck();
                camV.target = currentCar2.transform;
                inputVCar2.enabled = true;
                inputVCar1.enabled = false;
                car1RB.angularVelocity = car1RB.velocity = car2RB.angularVelocity = car2RB.velocity = Vector3.zero;
                trigger1.SetActive(false);
                trigger2.SetActive(true);
                break;

            case Target.truck:
                ActivateTruck();
                text.SetActive(false);
                trigger1.SetActive(false);
                trigger2.SetActive(false);
                camV.target = truckRB.transform;
                break;


            default:

                break;
        }
    }

    private void DeactivateTruck()
    {
        // While frozen, the truck and trailer act as a fixed platform and the ramp is shown for
        // the cars.
        truckRB.constraints = RigidbodyConstraints.FreezeAll;
        trailerRB.constraints = RigidbodyConstraints.FreezeAll;
        inputVTruck.enabled = false;
        ramp.SetActive(true);
    }
    private void ActivateTruck()
    {
        truckRB.constraints = RigidbodyConstraints.None;
        trailerRB.constraints = RigidbodyConstraints.None;
        // Every activation raises both bodies by 2 units, for example from y 0 to y 2, and
        // repeated calls keep adding height.
        truckRB.transform.position = truckRB.transform.position + Vector3.up * 2f;
        trailerRB.transform.position = trailerRB.transform.position + Vector3.up * 2f;
        inputVTruck.enabled = true;
        ramp.SetActive(false);
    }

    public void InitializeCars()
    {
        ResetCar(currentCar1, car1pos);
        ResetCar(currentCar2, car2pos);
        car1Dummy.SetActive(false);
        car2Dummy.SetActive(false);
    }

    void ResetCar(GameObject car, Transform pos)
    {
        // The car is detached from its parent first, so the world position and rotation below
        // apply as given.
        car.transform.parent = null;
        Rigidbody carRB = car.GetComponent<Rigidbody>();
        carRB.velocity = carRB.angularVelocity = Vector3.zero;
        car.transform.position = pos.position;
        car.transform.rotation = pos.rotation;
        // Gives the car's TriggerCar a reference back to this script and clears its done flag, so
        // it can fire again.
        car.GetComponent<TriggerCar>().multicarScript = this;
        car.GetComponent<TriggerCar>().done = false;

        car.SetActive(true);
    }

    public void Next()
    {
        // The state is raised before the switch: the first call gives 1, the second gives 2, and
        // any later call falls to default and does nothing.
        state += 1;
        Debug.Log("<color=green>" + state + "</color>");
        switch (state)
        {
            case 1:
                currentCar1.SetActive(false);
                car1Dummy.SetActive(true);
                SwitchControlTo(Target.car2);
                break;


            case 2:
                currentCar2.SetActive(false);
                car2Dummy.SetActive(true);
                SwitchControlTo(Target.truck);
                break;

            default:

                break;
        }
    }
}
