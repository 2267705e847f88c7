/*
 * A character's health, starting at 100, and a link to the model asset that holds its current
 * action.
 */
using UnityEngine;

public class Character : MonoBehaviour
{
    public float Health = 100f;
    public CharacterModel Model;
}
