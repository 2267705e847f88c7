/*
 * Calls Next on the assigned MultiCarTruck when a collider tagged CarTrigger enters or stays in
 * this trigger.
 */
using UnityEngine;

public class TriggerCar : MonoBehaviour {

	public MultiCarTruck multicarScript;
	public bool done;

	void OnTriggerStay (Collider col){
		Debug.Log("<color=green>asd</color>");
		if(col.tag == "CarTrigger" && !done){
			// Set before Next so the Enter and Stay callbacks advance it only once while done
			// stays true.
			done = true;
			multicarScript.Next();
		}
	}

	void OnTriggerEnter (Collider col){
		Debug.Log("<color=green>asd</color>");
		if(col.tag == "CarTrigger" && !done){
			done = true;
			multicarScript.Next();
		}
	}

}
