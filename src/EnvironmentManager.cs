/*
 * Singleton component holding references to the city GameObjects.
 */
using UnityEngine;

public class EnvironmentManager : CustomUnitySingleton<EnvironmentManager> {
	public GameObject[] city;

	public void ResetMap(){
		
	}
}
