/*
 * Settings panel that copies the sound flags and steering position into toggles each time it is
 * enabled. It writes changes back to SoundManager and DataManager, and it removes every toggle
 * listener on disable, so enabling it again does not stack duplicate listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsOld : MonoBehaviour
{
    public Toggle musicToggle;
    public Toggle soundToggle;

    public Toggle[] positionToggles;

    private void OnEnable()
    {
        musicToggle.isOn = SoundManager.Instance.musicEnabled;
        musicToggle.onValueChanged.AddListener(updateMusic);
        soundToggle.isOn = SoundManager.Instance.soundEnabled;
        soundToggle.onValueChanged.AddListener(updateSound);

        for(int i = 0; i < positionToggles.Length; i++)
        {
            positionToggles[i].isOn = (i == DataManager.Instance.persistentObject.steerPosition);
            // A fresh copy on each pass, so each lambda captures its own index rather than the
            // shared loop variable.
            int index = i;
            positionToggles[i].onValueChanged.AddListener((bool b) => updatePositionToggles(index));
        }
    }

    private void OnDisable()
    {
        musicToggle.onValueChanged.RemoveAllListeners();
        soundToggle.onValueChanged.RemoveAllListeners();
        for(int i = 0; i < positionToggles.Length; i++)
            positionToggles[i].onValueChanged.RemoveAllListeners();
    }

    public void updateMusic(bool newValue)
    {
        SoundManager.Instance.musicEnabled = musicToggle.isOn;
    }
    public void updateSound(bool newValue)
    {
        SoundManager.Instance.soundEnabled = soundToggle.isOn;
    }

    public void resetProgress()
    {
        DataManager.Instance.resetProgress();
    }

    public void resetTransactions()
    {
        
    }

    public void updatePositionToggles(int index)
    {
        // Only a toggle that is turned on stores its index, and the event from a toggle turned off
        // is ignored.
        if (positionToggles[index].isOn)
        {
            DataManager.Instance.persistentObject.steerPosition = index;

            // GameController is refreshed only when one exists.
            if(GameController.hasInstance)
                GameController.Instance.mUpdate();
        }
    }

    public void updateSensitivity(float value)
    {
        DataManager.Instance.persistentObject.steerSensitivity = value;
    }
}
