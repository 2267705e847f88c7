using UnityEngine;

public enum ScreenName { LevelSelect, Garage }

public class UserInterface : CustomUnitySingleton<UserInterface>
{
    /// <summary>
    /// One screen per ScreenName, in its order.
    /// </summary>
    public GameObject[] screens;

    public void changeScreen(ScreenName screen)
    {
        Utils.SetActive(screens, true, (int)screen);
    }
}
