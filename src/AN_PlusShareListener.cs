/*
 * Turns a string reply from native code into a share result and passes it to the single attached
 * callback, which does nothing until one is attached.
 */
using UnityEngine;

public class AN_PlusShareListener  : MonoBehaviour {
	
	public delegate void PlusShareCallback (AN_PlusShareResult result);
	
	private PlusShareCallback builderCallback = (AN_PlusShareResult a) => {};


	//Public Methods
	//--------------------------------------
	
	public void AttachBuilderCallback(PlusShareCallback callback) {
		builderCallback = callback;
	}
	
	
	//Private Methods
		//--------------------------------------
	
	void OnPlusShareCallback (string res) {
		
		// bool.Parse accepts only "True" or "False" in any letter case, and anything else throws
		// before the callback runs.
		AN_PlusShareResult result =  new AN_PlusShareResult(bool.Parse(res));
		builderCallback(result);
	}
}
