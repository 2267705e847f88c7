using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A table whose rows are its own child objects; the first number rows are shown.
/// </summary>
public class UIDynamicTable : MonoBehaviour
{
    public int number;
    public List<GameObject> elementsList = new List<GameObject>();

    void Awake()
    {
        refresh();
    }

    public void refresh()
    {
        elementsList.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject row = transform.GetChild(i).gameObject;
            row.SetActive(i < number);
            if (i < number)
                elementsList.Add(row);
        }
    }
}
