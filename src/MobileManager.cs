using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Used to handle all mobile related performance such as local notifications and
/// sets up application to immersive mode, etc.
/// 
/// The script also creates and handles pop ups such as the rate this app pop up and preloader
/// </summary>
public class MobileManager : PersistentLocalSingleton<MobileManager>
{
    // Counts game transitions for rate this app which will Show after a number of transitions
    internal int transitionsForRate = 0;

    /// <summary>
    /// Called before start
    /// </summary>
    protected override void CustomAwake()
    {
        // The editor skips the native calls below: immersive mode and cancelling pending local
        // notifications. Those only run on a device.
        if (Application.isEditor)
        {
            return;
        }

        // Initialize Immesive Mode
        ImmersiveMode.Instance.EnableImmersiveMode();

        // Cancel pending local notifications
        UM_NotificationController.Instance.CancelAllLocalNotifications();
    }

    /// <summary>
    /// Start is called before the first frame update
    /// </summary>
    protected override void CustomStart()
    {
        if (Application.isEditor)
        {
            return;
        }

        // appID needed for the unity crosspromotion at GamePlatform()
        IOSNativeSettings.Instance.AppleId = CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.appleId;
    }

    private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
    {
        print("The message sent is : " + message);

        // Send analytic hit
        PersistentLocalSingleton<AnalyticsManagerOld>.Instance.SendEventHit("RemoteNotificationClick", new Dictionary<string, object>()
        {
            {"Message", message}
        });
    }

    /// <summary>
    /// Schedule local notifications when the application quits
    /// </summary>
    private void OnApplicationQuit()
    {
        scheduleLocalNotifications();
    }

    /// <summary>
    /// Schedule local notifications when the application is paused
    /// </summary>
    /// <param name="paused">Is game paused?</param>
    private void OnApplicationPause(bool paused)
    {
        // Notifications are scheduled only on the move into pause, not on resume.
        if (paused)
        {
            scheduleLocalNotifications();
        }
    }

    /// <summary>
    /// Schedule local notifications
    /// </summary>
    private void scheduleLocalNotifications()
    {

    }

    void Update()
    {

    }


    #region Native Dialog Methods

    /// <summary>
    /// Show native message
    /// </summary>
    /// <param name="title">Title to display</param>
    /// <param name="message">Message to display</param>
    /// <param name="onClose">Action to perform when closed</param>
    /// <param name="ok">OK button text</param>
    public void nativeMessage(string title, string message, Action onClose = null, string ok = "Ok")
    {
        MobileNativeMessage nativeMessage = new MobileNativeMessage(title, message, ok);
        // A null onClose adds no handler, so the message just closes.
        nativeMessage.OnComplete += onClose;
    }

    /// <summary>
    /// Show native dialog pop up
    /// </summary>
    /// <param name="title">Popup title</param>
    /// <param name="message">Popup message</param>
    /// <param name="onClose">Action to do when dialog box has closed</param>
    /// <param name="onClickNo">Action to do when user clicks No</param>
    /// <param name="onClickYes">Action to do when user clicks Yes</param>
    /// <param name="textNo">Text for no (Default is No)</param>
    /// <param name="textYes">Text for yes (Default is Yes)</param>
    public void nativeDialog(string title, string message, Action onClose = null, Action onClickNo = null, Action onClickYes = null, string textNo = "No", string textYes = "Yes")
    {
        MobileNativeDialog dialog = new MobileNativeDialog(title, message, textYes, textNo);
        // Assigned with =, so it replaces any earlier handler rather than adding one.
        dialog.OnComplete = (MNDialogResult result) =>
        {
            // Cleared before the callbacks run, so this handler fires at most once per dialog.
            dialog.OnComplete = null;
            Debug.Log("Mobile Dialog was just closed " + result);

            // Inform user of dialog close
            if (onClose != null)
                onClose();

            // Check user response
            switch (result)
            {
                case MNDialogResult.YES:
                    {
                        if (onClickYes != null)
                            onClickYes();

                        break;
                    }

                case MNDialogResult.NO:
                    {
                        if (onClickNo != null)
                            onClickNo();

                        break;
                    }
            }
        };
    }

    /// <summary>
    /// Show the native rate this app pop up
    /// </summary>
    /// <param name="title">Popup title</param>
    /// <param name="message">Popup message</param>
    /// <param name="onComplete">Action to do when the pop up has closed</param>
    /// <param name="onRated">Action to do when user rates</param>
    /// <param name="onRemind">Action to do when user asks to be reminded later</param>
    /// <param name="onDeclined">Action to do when user declines</param>
    /// <param name="textYes">Text for rate button</param>
    /// <param name="textLater">Text for later button</param>
    /// <param name="textNo">Text for no button</param>
    private void showRatePopUp(string title, string message, Action onComplete = null, Action onRated = null, Action onRemind = null, Action onDeclined = null, string textYes = "Rate!", string textLater = "Later", string textNo = "No")
    {
        MobileNativeRateUs ratePopUp = new MobileNativeRateUs(title, message, textYes, textLater, textNo);
        ratePopUp.SetAndroidAppUrl("market://details?id=" + CustomUnitySingletonPersistent<LocalDataManager>.Instance.bundleId);
        ratePopUp.SetAppleId(CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.appleId);

        ratePopUp.OnComplete = (MNDialogResult result) =>
        {
            Debug.Log("Complete rate Pop Up!");

            // Cleared first so the callbacks below run at most once per popup.
            ratePopUp.OnComplete = null;
            if (onComplete != null)
                onComplete();

            // onComplete has already run for every result. Unlisted results trigger nothing
            // further.
            switch (result)
            {
                case MNDialogResult.RATED:
                    Debug.Log("Rate button pressed");
                    if (onRated != null)
                        onRated();

                    break;

                // "I want to do this later" dialog
                case MNDialogResult.REMIND:
                    Debug.Log("Remind button pressed");
                    if (onRemind != null)
                        onRemind();

                    break;

                // User rejected to rate or remind this time
                case MNDialogResult.DECLINED:
                    Debug.Log("Decline button pressed");
                    if (onDeclined != null)
                        onDeclined();
                    break;
            }
        };

        ratePopUp.Start();
    }

    /// <summary>
    /// Rate this app pop up
    /// </summary>
    public void rateThisApp()
    {
        // Check if user has rated before
        if (CustomUnitySingletonPersistent<BaseDataManager>.Instance.persistentObject.hasRatedApp == false)
        {
            // Check for rating intervals
            if (transitionsForRate++ > CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.rateThisAppAfterTransitions)
            {
                // The check compares before incrementing. With a threshold of 3, values 0–3 fail
                // and the 5th call shows the popup, then counting restarts. The count is an
                // instance field, so it starts again from 0 on each launch.
                transitionsForRate = 0;

                // Native rate us popup
                string title = "Like this game?", message = "Please rate to support future updates!";
                // Argument order is onComplete (none), rated, remind, declined. Rated and declined
                // both set hasRatedApp so the prompt never returns; remind leaves it false.
                showRatePopUp(title, message, null, () =>
                {
                    // Analytics
                    PersistentLocalSingleton<AnalyticsManagerOld>.Instance.SendEventHit("RateThisApp", new Dictionary<string, object>()
                        {
                            {"Response", "rated"}
                        });

                    // Save status
                    CustomUnitySingletonPersistent<BaseDataManager>.Instance.persistentObject.hasRatedApp = true;
                }, () =>
                {
                    // Analytics
                    PersistentLocalSingleton<AnalyticsManagerOld>.Instance.SendEventHit("RateThisApp", new Dictionary<string, object>()
                        {
                            {"Response", "remind"}
                        });
                }, () =>
                {
                    // Analytics
                    PersistentLocalSingleton<AnalyticsManagerOld>.Instance.SendEventHit("RateThisApp", new Dictionary<string, object>()
                        {
                            {"Response", "declined"}
                        });

                    // Don't remind users again
                    CustomUnitySingletonPersistent<BaseDataManager>.Instance.persistentObject.hasRatedApp = true;
                });
            }
        }
    }
    #endregion

    #region Preloader

    /// <summary>
    /// Show preloader
    /// </summary>
    public void showPreloader(string title = "Loading", string message = "Wait 2 seconds please")
    {
        MNP.ShowPreloader(title, message);
    }

    /// <summary>
    /// Hide preloader
    /// </summary>
    public void hidePreloader()
    {
        MNP.HidePreloader();
    }
    #endregion
}
