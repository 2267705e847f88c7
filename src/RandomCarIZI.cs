/*
 * On Start, turns on one randomly chosen car and turns off all the others.
 */
using UnityEngine;

public class RandomCarIZI : MonoBehaviour
{
    public GameObject[] cars;
    void Start()
    {
        // The integer Random.Range excludes its upper bound, so the index runs from 0 to Length -
        // 1.
        int tempr = Random.Range(0, cars.Length);
        for (int i = 0; i < cars.Length ; i++)
        {
            if (i == tempr)
            {
                cars[i].SetActive(true);
            }
            else
            {
                cars[i].SetActive(false);
            }
        }
    }
}
