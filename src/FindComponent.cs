/*
 * Collects every WheelCollider on this GameObject and its descendants into collidersList. Refresh
 * clears the list, walks the hierarchy depth-first with each parent before its children, and logs
 * the first collider found.
 */
using UnityEngine;
using System.Collections.Generic;

public class FindComponent : MonoBehaviour {

	public List<WheelCollider> collidersList;

    public void Refresh()
    {
        FindObjects();
    }
	
	void FindObjects () {
        collidersList.Clear();
        RecursionFind(this, gameObject);
        if (collidersList.Count > 0)
            print(collidersList[0]);
	}

    /// <summary>
    /// Each child level adds one level of recursion, so the recursion is as deep as the hierarchy.
    /// </summary>
    void RecursionFind(FindComponent findComponent, GameObject obj)
    {
        if (obj)
        {
            if (obj.GetComponent<WheelCollider>())
            {
                var wheelCollider = obj.GetComponent<WheelCollider>();
                collidersList.Add(wheelCollider);
            }
            for (int i = 0; i < obj.transform.childCount; i++)
            {
                var child = obj.transform.GetChild(i);
                if (child.gameObject)
                {
                    RecursionFind(findComponent, child.gameObject);
                }

            }
        }
    }
}
