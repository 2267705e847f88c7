/*
 * Data assets and serializable records: a character model reaches, through its current action, an
 * action model that holds a damage value. The other asset and value classes carry no fields.
 */
using System;
using UnityEngine;

public class CharacterModel : ScriptableObject
{
    public CharacterAction CurrentAction;
}

[Serializable]
public class CharacterAction
{
    public ActionModel Model;
}

[Serializable]
public class ActionModel
{
    public float Damage;
}

public class ProceduralObjectModel : ScriptableObject { }

public class CarModel : ScriptableObject { }

public class WeaponModel : ScriptableObject { }

public class FloatVariable : ScriptableObject { }

public class BoolVariable : ScriptableObject { }

public class ScriptableObjectVariable : ScriptableObject { }

[Serializable]
public class SpeedValues { }

[Serializable]
public class TruckValues { }
