/*
 * Shows the image at the chosen index through Utils.SetActive; Show only logs a message when the
 * index reaches past the array.
 */
using UnityEngine;

public class PassegersArray : MonoBehaviour {
    public GameObject[] images;
    internal int index;

    private void Awake()
    {
        Utils.SetActive(images, true, index);
    }
    public void Show(int index)
    {
        if (index < images.Length)
        {
            Utils.SetActive(images, true, index);
        }
	else {
		Debug.Log("Index is larger than image array length");
    }
    }
}
