/*
 * Animates passengers boarding and leaving the player's bus with DOTween sequences.
 * PassengerAnimation picks the direction. Forward walks the current station's passengers to the
 * bus's two boarding points and deactivates them. Backward makes the bus's passengers visible and
 * walks them through the two deboarding points. Each passenger starts one second after the
 * previous one, and only the last passenger carries endAction, which fires after that passenger's
 * second leg.
 */
using UnityEngine;
using System;
using DG.Tweening;

[Serializable]
[RequireComponent(typeof(GameHudOld))]
public class PassengerManagement : MonoBehaviour
{
    internal GameObject player
    {
        get { return CustomUnitySingleton<GameHudOld>.Instance.player; }
    }
    internal LevelClass currentLevel 
    {
        get { return CustomUnitySingleton<GameHudOld>.Instance.currentLevel; }
    }
    internal StationSpot currentBusStation
    { 
        // Requires currentSpotIndex to be a valid index into the level's busStations.
        get { return currentLevel.busStations[currentLevel.currentSpotIndex]; }
    }

    internal void PassengerAnimation(bool forward = true, Action endAction = null)
    {
        if (forward)
            ForwardSequencing(endAction);
        else
            BackwardSequencing(endAction);
    }
    private void ForwardSequencing(Action endAction = null)
    {
        Sequence mySequence = DOTween.Sequence();

        // With no passengers the loop never runs, so endAction is never called.
        for (int i = 0; i < currentBusStation.passengersObjects.Length; i++)
        {
            if (i < currentBusStation.passengersObjects.Length - 1)
            {
                // Inserted at i seconds, so three passengers set off at 0, 1 and 2 seconds.
                mySequence.Insert(i, PassengersUtils.GetUp(currentBusStation.passengersObjects[i]));
            }
            else
            {
                mySequence.Insert(i, PassengersUtils.GetUp(currentBusStation.passengersObjects[i], () =>
                {
                    if (endAction != null)
                        endAction();
                }));
            }


        }
    }


    private void BackwardSequencing(Action endAction = null)
    {
        Sequence mySequence = DOTween.Sequence();
        BusControls busControls = player.GetComponent<BusControls>();
        // Unlike the forward direction, this reads the passengers held by the bus's BusControls.
        for (int i = 0; i < busControls.passengersObjects.Length; i++)
        {
            if (i < busControls.passengersObjects.Length - 1)
            {
                mySequence.Insert(i, PassengersUtils.GetDown(busControls.passengersObjects[i]));
            }
            else
            {
                mySequence.Insert(i, PassengersUtils.GetDown(busControls.passengersObjects[i], () =>
                {
                    if (endAction != null)
                        endAction();
                }));
            }


        }
    }
}
/// <summary>
/// Extension methods that build a two-leg walk for one passenger, with the targets read from the
/// player's VehicleViewConfig.
/// </summary>
public static class PassengersUtils
{

    public static Tween GetUp(this GameObject gObject, Action endAction = null)
    {
         // First leg takes two seconds to boardingPoints[0] with an ease-out; the Animator leaves
         // idle when the tween starts playing.
         var myTween = gObject.transform.DOMove(CustomUnitySingleton<GameHudOld>.Instance.player.GetComponent<EVP.VehicleViewConfig>().boardingPoints[0].position, 2).OnPlay(() =>
         {
             gObject.GetComponent<Animator>().SetBool("isIdle", false);

         }).SetEase(Ease.OutQuad).OnComplete(() =>
         {
             // The second leg is created only when the first completes, so it runs outside any
             // sequence holding the returned tween; endAction follows this leg.
             gObject.transform.DOMove(CustomUnitySingleton<GameHudOld>.Instance.player.GetComponent<EVP.VehicleViewConfig>().boardingPoints[1].position, 1).SetEase(Ease.InQuad).OnComplete(() =>
             {
                 gObject.SetActive(false);
                 if (endAction != null)
                     endAction();
             });
         });
        return myTween;

    }

        public static Tween GetDown(this GameObject gObject, Action endAction = null)
        {
            Utils.setVisible(gObject, true);
            // Timings are reversed from GetUp: one second to deboardingPoints[0], then two seconds
            // to deboardingPoints[1].
            var myTween = gObject.transform.DOMove(CustomUnitySingleton<GameHudOld>.Instance.player.GetComponent<EVP.VehicleViewConfig>().deboardingPoints[0].position, 1).OnPlay(() =>
             {
                 gObject.GetComponent<Animator>().SetBool("isIdle", false);

             }).SetEase(Ease.OutQuad).OnComplete(() =>
             {
                 gObject.transform.DOMove(CustomUnitySingleton<GameHudOld>.Instance.player.GetComponent<EVP.VehicleViewConfig>().deboardingPoints[1].position, 2).SetEase(Ease.InQuad).OnComplete(() =>
                 {
                     gObject.SetActive(false);
                     if (endAction != null)
                         endAction();
                 });
             });
            return myTween;

        }
}
