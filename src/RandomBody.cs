/*
 * Empty behaviour: Start and Update do nothing.
 */
using UnityEngine;

public class RandomBody : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
