using System;
using UnityEngine;

/// <summary>
/// SocialManager holds the social login actions and social page links.
/// </summary>
public class SocialManagerOld : PersistentLocalSingleton<SocialManagerOld>
{
    // Store functions initialization actions
    private Action onFacebookInit;
    private Action onFacebookLogin;

    // Constants for Facebook and social links
    private string CALNENIA_PAGE_ANDROID = "fb://page/0000000000000000";
    private string CALNENIA_PAGE_IPHONE = "fb://profile/0000000000000000";
    private string CALNENIA_PAGE_URL = "http://facebook.com/ExampleStudio/";

    /// <summary>
    /// Called on start
    /// </summary>
    protected override void CustomStart()
    {
    }
}
