/*
 * A level-select button that shows its one-based number, its lock and completed icons, and reports
 * its zero-based index when clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class LevelButtonOld : MonoBehaviour
{
    public Text label;
    public GameObject lockIcon;
    public GameObject completedIcon;

    public void setButton(int index, bool active, bool completed, Action<int> onClick)
    {
        label.text = (index + 1).ToString();
        lockIcon.SetActive(!active);
        completedIcon.SetActive(completed);

        Button button = GetComponent<Button>();
        // Clearing first keeps a single listener when the same button is set again, for instance
        // for another map.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => onClick(index));
    }
}
