/*
 * Gathers the building, procedural, character, car and weapon model lists and the shared setting
 * variables into one asset that can be made from the Create menu.
 */
using UnityEngine;

[CreateAssetMenu]
public class GameCapabilities : ScriptableObject 
{
    public ProceduralObjectModel[] m_AvailableBuildings;
    public ProceduralObjectModel[] m_ProceduralModels;
    public CharacterModel[] m_Characters;
    public CarModel[] m_Cars;
    public WeaponModel[] m_Weapons;
    public FloatVariable m_MusicVolume;
    public FloatVariable m_FxVolume;
    public BoolVariable m_GoreEffects;
    public BoolVariable m_NightMode;
    public BoolVariable m_Ragdoll;
    public BoolVariable m_AllRagdollDied;
    public ScriptableObjectVariable m_Gender;
}
