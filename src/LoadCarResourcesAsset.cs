/*
 * Unity ScriptableObject holding a template car, name, default count five, and speed and truck
 * settings.
 */
using UnityEngine;
public class LoadCarResourcesAsset: ScriptableObject
{
	public GameObject templateCar;

	public string carName="Car";

	public int numberOfCars=5;

	public SpeedValues speedValues=new SpeedValues();

	public TruckValues truckValues=new TruckValues();

	public LoadCarResourcesAsset()
	{
	}
}
