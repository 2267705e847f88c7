using UnityEngine;

/// <summary>
/// Base of the UI button scripts.
/// </summary>
public class BaseUIButtonScript : MonoBehaviour {
}
