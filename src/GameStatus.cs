using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class TextObjects
{
    public Text statusReward;
    public Text levelMoney;
    public PassegersArray passengersImage;
}

public class GameStatus : MonoBehaviour
{
    public TextObjects textObjects = new TextObjects();
    internal int levelMoney;

    /// <summary>
    /// Adds amount to the level's earnings and shows them.
    /// </summary>
    public void UpdateMoney(int amount)
    {
        levelMoney += amount;
        textObjects.levelMoney.text = levelMoney.ToString();
    }
}
