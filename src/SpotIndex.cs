/*
 * Component that only stores an integer spot index on its GameObject.
 */
using UnityEngine;

public class SpotIndex : MonoBehaviour {

	public int spotIndex;

}
