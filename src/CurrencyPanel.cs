/*
 * Each frame, once local data is loaded, shows the diamonds count in coinsLabel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CurrencyPanel : MonoBehaviour {
	public Text coinsLabel;
	
	public CurrencyPanel(){}
	
	void Update () {
		if(!CustomUnitySingletonPersistent<LocalDataManager>.Instance.isDataLoaded){
			return;
		}
		// For example, 250 diamonds is shown as "250$".
		coinsLabel.text = DataManager.Instance.persistentObject.diamonds.ToString()+"$";
    }
}
