/*
 * Swings a bus's two doors open or closed with DOTween over two seconds and records the state in
 * boarding. Rotations are added relative to the current angle, so each method runs only from the
 * opposite state; a repeated call is ignored and its callback never runs.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class DoorStates : MonoBehaviour {

    public Transform rightDoor;
    public Transform leftDoor;
    internal bool boarding;
    public Vector3 rightInitPosV;
    public Vector3 rightFinalPosV;
    public Vector3 leftInitPosV;
    public Vector3 leftFinalPosV;

    private Tween rotation;

    public void OpenDoors(Action onFinished = null){
		if (!boarding) {
			rightDoor.DORotate (rightFinalPosV, 2f, RotateMode.LocalAxisAdd);
			leftDoor.DORotate (leftFinalPosV, 2f, RotateMode.LocalAxisAdd).OnComplete (()=>{
				if(onFinished != null)
					onFinished();
			});
			// Set as soon as the tween starts, so a call made during the animation already sees
			// the doors as open.
			boarding = true;
        }
    }

    public void CloseDoors(Action onFinished = null){
		if (boarding) {
            rightDoor.DORotate(rightInitPosV, 2f, RotateMode.LocalAxisAdd);
            leftDoor.DORotate(leftInitPosV, 2f, RotateMode.LocalAxisAdd).OnComplete(() =>
            {
                if (onFinished != null)
                    onFinished();
            });
            boarding = false;
        }
	}
}
