/*
 * Applies and displays the rewards and penalties for driving events. Passing a traffic light or
 * reaching a station calls SetNotification, which adds or removes diamonds by an amount picked per
 * game type, colours and writes the reward text, and shifts the passengers' mood image.
 * ShowNotification then animates that text for two seconds. StationNotification also moves the
 * level on: to a random spot in Arcade, or to the next spot in Career, where the last station ends
 * the game.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

[RequireComponent(typeof(GameHudOld))]
[Serializable]
public class NotificationHandler : MonoBehaviour {
    public GameStatus gameStatus;
    internal const float NOTIFICATIONDURATION = 2f;
	internal const float BRAKETIMER = 1f;
    /// <summary>
    /// These arrays are indexed by (int)currentGameType, so each needs an entry for every game type
    /// used; currentGameType is refreshed only in ShowNotification.
    /// </summary>
    public int[] greenLights = { 25, 50 };
    public int[] redLights = { 0, 25 };
    [Space(10f)]
    public int[] stationRewards = { 25, 50 };
    public GameObject breakIndicator;
    internal bool isNotificationShown, isNotificationLocked, isFirstStation, lightsType;
    internal int[] reward = { 0, 2000, 3000, 5000 };
    private GameType currentGameType;
    public DataManager dataManager{ 
        get{ return DataManager.Instance; }
    }
    public GameHudOld game
    {
        get { return CustomUnitySingleton<GameHudOld>.Instance; }
    }


    public void ShowNotification(Action callback = null)
    {
       currentGameType = dataManager.currentGameType;
       isNotificationShown = true;
       float timer = 0;
       
       // isNotificationShown was just set, so only the lock matters here: a call during a running
       // notification changes nothing and skips its callback.
       if (isNotificationShown && !isNotificationLocked)
       {
           isNotificationLocked = true;
           if(callback != null)
                callback();
           Utils.SetActive(gameStatus.textObjects.statusReward, true);
           gameStatus.textObjects.statusReward.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), NOTIFICATIONDURATION).OnComplete(() => {gameStatus.textObjects.statusReward.transform.localScale = new Vector3(1, 1, 1);});
           gameStatus.textObjects.statusReward.DOFade(0, 3f);
          
           // This tween animates only a local float and serves as a two-second timer that releases
           // the lock and hides the text.
           DOTween.To(() => timer, x => timer = x, NOTIFICATIONDURATION, NOTIFICATIONDURATION).OnComplete(() =>
           {
               isNotificationShown = false;
               isNotificationLocked = false;
               Utils.SetActive(gameStatus.textObjects.statusReward, false);
           });
       }
    }

    public void LightsNotification(TrafficSystemTrafficLight a_trafficLight)
    {
        switch (a_trafficLight.m_status)
        {
            case TrafficSystemTrafficLight.Status.GREEN: SetNotification(true, greenLights[(int)currentGameType], " Passed on Green"); break;
            case TrafficSystemTrafficLight.Status.RED: SetNotification(false, redLights[(int)currentGameType], " Passed on Red"); break;
        }
    }

    public void StationNotification()
    {
        // No passenger reward is given at spot 0; at a later spot, 3 leaving passengers at a
        // reward of 25 give +75.
        if (game.currentLevel.currentSpotIndex > 0)
        {
            SetNotification(true, game.currentLevel.currentSpot.passengers.leavingPassengers * stationRewards[(int)currentGameType], " Reward for Passengers");
        }
        switch (dataManager.currentGameType)
        {
            case GameType.Arcade: 
                game.currentLevel.goRandomSpot();
                break;
            case GameType.Career: 
                // At the last Career station the game is won; the ad is shown only in the first
                // session.
                if (game.currentLevel.currentSpotIndex == game.currentLevel.busStations.Length - 1)
                {
                    if (!dataManager.persistentObject.isFirstSession)
                    {
                        print("asdasdasd");
                    }
                    else
                        AdsHandler.Show_Advertizment();
                    game.winGame();
                }
                else
                {
                    game.currentLevel.goNextSpot();
                }
            break;
        }
    }

    public void SetNotification(bool type, int amount, string reason = null, Action callback = null)
    {
        gameStatus.textObjects.statusReward.color = (type ? new Color(0, 1, 0, 1) : new Color(1, 0, 0, 1));
        // The mood changes only while passengers are aboard.
        if (game.player.GetComponent<BusControls>().boardedPassengers > 0) SetMood(type);
        
        if (type)
        {
            dataManager.persistentObject.diamonds += amount;
            gameStatus.textObjects.statusReward.text = "+" + amount + reason;
            game.gameStatus.UpdateMoney(amount);
        }
        else
        {
            // The subtraction has no floor, so diamonds can drop below zero.
            dataManager.persistentObject.diamonds -= amount;
            gameStatus.textObjects.statusReward.text = "-" + amount + reason;
            game.gameStatus.UpdateMoney(-amount);
        }
        print(dataManager.persistentObject.diamonds + "Number of diamonds AFTER");
        if(callback != null)
            callback();   
    }

    public void SetMood(bool mood){
        // The mood index runs from 0 to 2: a penalty raises it by one and a reward lowers it by
        // one, held at both ends.
        if(!mood)
            gameStatus.textObjects.passengersImage.index = (gameStatus.textObjects.passengersImage.index < 2) ? ++gameStatus.textObjects.passengersImage.index : 2;
        else
            gameStatus.textObjects.passengersImage.index = (gameStatus.textObjects.passengersImage.index > 0)? --gameStatus.textObjects.passengersImage.index : 0;

        gameStatus.textObjects.passengersImage.Show(gameStatus.textObjects.passengersImage.index);
    }
}
