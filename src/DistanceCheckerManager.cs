/*
 * Each frame, keeps one active object from players as the current player and gives its transform
 * to every entry in ais, clearing it when that object stops being active.
 */
using UnityEngine;

public class DistanceCheckerManager : MonoBehaviour
{
    public activateByPlayerDistance[] ais;
    public GameObject[] players;
    private GameObject currentPlayer;

    private void Start()
    {

    }

    private void Update()
    {
        if(currentPlayer != null)
        {
            if (!currentPlayer.activeInHierarchy)
            {
                // A replacement is only searched for on the next frame's else branch, so the ais
                // go one frame with no player.
                currentPlayer = null;
                foreach(activateByPlayerDistance a in ais)
                {
                    a.player = null;
                }
            }
        }
        else
        {
            TryToAssign();
            if(currentPlayer != null)
            {
                foreach (activateByPlayerDistance a in ais)
                {
                    a.player = currentPlayer.transform;
                }
            }
        }

        // An ai that switched off its own object gets no Update of its own, so it is checked here.
        foreach (activateByPlayerDistance a in ais)
            if (!a.gameObject.activeInHierarchy)
                a.Check();
    }

    void TryToAssign()
    {
        foreach(GameObject g in players)
        {
            // The loop never breaks, so the last active entry wins. With none active,
            // currentPlayer stays null and the search repeats each frame.
            if (g.activeInHierarchy)
                currentPlayer = g;
        }
    }
}
