/*
 * Passes url to UtilParking.OpenURL on click, unless this component is disabled.
 */
using UnityEngine;

public class ButtonSimpleUrl : MonoBehaviour {
	public string url = string.Empty;	
	void Start () {
		
	}
	
	void OnClick(){
		if(!enabled){return;}
		UtilParking.OpenURL(url);
	}
}
