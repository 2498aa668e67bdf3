using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// The game's Facebook account: login, the signed-in user's name and picture, sharing the game page
/// and liking the fan page. Every action needs a signed-in user; otherwise its callback gets false.
/// Name or picture changes are announced with FacebookEvent, which tells whether a picture and a
/// name are now held.
/// </summary>
[Singleton("FacebookController", true)]
public class FacebookController : Singleton<FacebookController>
{
    public class UserInfo
    {
        public string Id;
        public string Name;
    }

    private const string PageUrl = "https://www.facebook.com/";
    private readonly FacebookEvent facebookEvent = new FacebookEvent();

    public UserInfo LoggedInUserInfo { get; } = new UserInfo();
    public Sprite UserProfilePicture { get; private set; }
    public bool IsLoggedIn => FB.IsLoggedIn;

    public void Init()
    {
        if (FB.IsInitialized)
            return;
        FB.Init(() =>
        {
            if (IsLoggedIn)
            {
                getUserInfo();
                getUserImage();
            }
        });
    }

    public void LoginWithReadPermission(Action<bool> callback)
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile" }, result =>
            callback?.Invoke(result != null && string.IsNullOrEmpty(result.Error) && !result.Cancelled && IsLoggedIn));
    }

    public void Logout()
    {
        FB.LogOut();
        LoggedInUserInfo.Id = LoggedInUserInfo.Name = null;
        UserProfilePicture = null;
        Raise();
    }

    public void getUserInfo()
    {
        if (!IsLoggedIn)
            return;
        FB.API("/me?fields=id,name", HttpMethod.GET, result =>
        {
            if (!string.IsNullOrEmpty(result.Error) || result.ResultDictionary == null)
                return;
            if (result.ResultDictionary.TryGetValue("id", out object id))
                LoggedInUserInfo.Id = id as string;
            if (result.ResultDictionary.TryGetValue("name", out object name))
                LoggedInUserInfo.Name = name as string;
            Raise();
        });
    }

    public void getUserImage()
    {
        if (!IsLoggedIn)
            return;
        FB.API("/me/picture?type=square&width=128&height=128", HttpMethod.GET, result =>
        {
            Texture2D texture = result.Texture;
            if (!string.IsNullOrEmpty(result.Error) || texture == null)
                return;
            UserProfilePicture = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            Raise();
        });
    }

    public void ShareFacebook(Action<bool> callback)
    {
        if (!IsLoggedIn)
        {
            callback?.Invoke(false);
            return;
        }
        FB.ShareLink(new Uri(PageUrl + GameManager.Instance.gameConfig.facebookName), callback: result =>
            callback?.Invoke(string.IsNullOrEmpty(result.Error) && !result.Cancelled));
    }

    /// <summary>
    /// Opens the fan page; the page cannot report the like back, so opening it counts as liked.
    /// </summary>
    public void LikeFacebook(Action<bool> callback)
    {
        if (!IsLoggedIn)
        {
            callback?.Invoke(false);
            return;
        }
        Application.OpenURL(PageUrl + GameManager.Instance.gameConfig.facebookId);
        callback?.Invoke(true);
    }

    private void Raise()
    {
        facebookEvent.isChangeAvatar = UserProfilePicture != null;
        facebookEvent.isChangeUserInfo = !string.IsNullOrEmpty(LoggedInUserInfo.Name);
        EventManager.Instance.Raise(facebookEvent);
    }
}
