/*
 * Component whose constructor, Start and Update all have empty bodies.
 */
using UnityEngine;

public class CreditsPanel : MonoBehaviour {
	public CreditsPanel(){
		
	}
	void Start () {
		
	}
	
	void Update () {
		
	}
}
