/*
 * Keeps a marker sized to its parent's distance from the main camera and spinning, draws a
 * one-frame red line to the linked Finger each frame, and on trigger contact with a different
 * FingerInteraction deals the owning Character's current action damage to it.
 */
using UnityEngine;
using DG.Tweening;

public class Finger : MonoBehaviour
{

	public bool IsBlockedByAttachedController = false;

	public GameObject Prefab;

	public Finger AttachedFinger = null;

	void Awake ()
	{
	}

	void Update ()
	{
		if (transform.parent != null && Camera.main != null) 
		{
			var distance = Vector3.Distance (transform.parent.position, Camera.main.transform.position);
			// The scale grows linearly with camera distance, so a parent 10 units away gives a
			// scale of 0.25.
			transform.localScale = Vector3.one * distance * 0.025f;
			transform.Rotate(0, 4f, 0);
		}
		if (AttachedFinger != null) {
			DrawLine (transform.position, AttachedFinger.transform.position, Color.red);
		}
	}

	void OnTriggerEnter (Collider other)
	{
		var fi = other.GetComponent<FingerInteraction> ();
		if (fi != null) 
		{
			var fii = GetComponentInParent<FingerInteraction> ();
			// Comparing the two components keeps a finger from damaging its own FingerInteraction.
			if (fii != null && fii != fi) 
			{
				var component = fii.GetComponentInParent<Character> ();
				if (component != null)
					fi.TakeDamage (component, component.Model.CurrentAction.Model.Damage);
			}
		}
	}

	private void DrawLine (Vector3 start, Vector3 end, Color color)
	{
		GameObject myLine = new GameObject ();
		myLine.transform.position = transform.position;
		myLine.AddComponent<LineRenderer> ();
		LineRenderer lr = myLine.GetComponent<LineRenderer> ();
		lr.material = new Material (Shader.Find ("Particles/Additive"));
		lr.SetColors (color, color);
		lr.SetWidth (0.1f, 0.1f);
		lr.SetPosition (0, transform.position);
		lr.SetPosition (1, AttachedFinger.transform.position);

		// Both the line object and its material last one frame, so Update makes a fresh line each
		// frame.
		GameObject.Destroy (myLine, Time.deltaTime);
		GameObject.Destroy (lr.material, Time.deltaTime);
	}
}
