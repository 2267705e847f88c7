/*
 * Turns a target object, its parent by default, on while the player is within range and off when
 * the player is outside it or none is set. The state changes only when it differs from the current
 * one.
 */
using UnityEngine;

public class activateByPlayerDistance : MonoBehaviour
{
    public GameObject objectToDeact;
    public Transform player;
    /// <summary>
    /// Squared range, 6400 for 80 units, compared against the squared distance so no square root is
    /// needed.
    /// </summary>
    public float rangeSqrd = 80 * 80;


    void Awake()
    {
        if (objectToDeact == null)
        {
            objectToDeact = transform.parent.gameObject;
        }
    }

    void Update()
    {
        Check();
    }

    internal void Check()
    {
        if (player != null)
        {
            if (player.gameObject.activeInHierarchy)
            {
                bool doCheck = Vector3.SqrMagnitude(player.position - transform.position) < rangeSqrd ? true : false;
                if (doCheck && !objectToDeact.activeSelf ||
                    !doCheck && objectToDeact.activeSelf)
                {
                    objectToDeact.SetActive(doCheck);
                }
            }
        }
        else if (objectToDeact.activeSelf)
        {
            objectToDeact.SetActive(false);
        }
    }
}
