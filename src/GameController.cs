using UnityEngine;

public class GameController : CustomUnitySingleton<GameController>
{
    /// <summary>
    /// One set of driving controls per steer position.
    /// </summary>
    public GameObject[] steerControls;

    void Start()
    {
        mUpdate();
    }

    public void mUpdate()
    {
        Utils.SetActive(steerControls, true, DataManager.Instance.persistentObject.steerPosition);
    }
}
