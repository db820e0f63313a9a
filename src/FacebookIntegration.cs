/*
 * Connects the game to Facebook through the Facebook Unity SDK. It initialises the SDK on Start
 * and on resume, logs the player in with read or publish permissions, and sends app invites and
 * app requests. A successful login, or an init that finds the player already logged in, runs
 * OnLoginComplete. That method chains four asynchronous steps: fetch the own profile, register the
 * player with JRAPIConnector, fetch friends, then register them. The profile and friend list pass
 * between steps through GameSettings rather than parameters, so each step relies on the previous
 * one having written there.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;


public class FacebookIntegration : MonoBehaviour 
{

    void Start()
    {
        // FB.Init is asynchronous: OnInitComplete runs when it finishes, and OnHideUnity runs when
        // the SDK hides or shows the game.
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(this.OnInitComplete, this.OnHideUnity);
        }
    }
        
    void OnInitComplete()
    {
        Debug.Log("OnInitComplete IsLoggedIn: " + FB.IsLoggedIn + ", is Initialized: "+FB.IsInitialized);
        // A session restored during init skips the login dialog and goes straight to the
        // registration chain.
        if(FB.IsLoggedIn)
        {
            Debug.Log("Already Logged in.");
            OnLoginComplete();
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Only a resume on a device does anything: in the editor, and on every pause (pauseStatus
        // true), this method returns without work.
        if(Application.isEditor)
        {
            return;
        }
        if(!pauseStatus)
        {
            if(!FB.IsInitialized)
            {
                // This re-init passes no hide callback, so OnHideUnity is wired only on the Start
                // path.
                FB.Init(OnInitComplete);
            }
        }
    }

    /// <summary>
    /// Each step starts only inside the previous step's callback. A step that never calls back,
    /// such as a Graph error in GetOwnFacebookInfo or GetFriendsListInfo, ends the chain at that
    /// point without further notice.
    /// </summary>
    void OnLoginComplete()
    {
        Debug.Log("[FB] Fetching own data...");
        GetOwnFacebookInfo(() =>
            {
            	Debug.Log("[JR API] Registering new player");
                // The lambda reads m_playerDataFacebook when it runs, which is after
                // GetOwnFacebookInfo has replaced it with the freshly parsed profile.
                MonoSingleton<JRAPIConnector>.Instance.RegisterPlayer(MonoSingleton<GameSettings>.Instance.m_playerDataFacebook, ()  =>
                    {
                        Debug.Log("[JR API] New player registered!");
                        Debug.Log("[FB] Fetching friend data...");
                        GetFriendsListInfo(() =>
                            {
                            	Debug.Log("[JR API] Registering friends");
                                // The friends passed here are the list GetFriendsListInfo has just
                                // cached in GameSettings; the final callback only logs.
                                MonoSingleton<JRAPIConnector>.Instance.RegisterPlayerFriends(MonoSingleton<GameSettings>.Instance.m_playerDataFacebook, MonoSingleton<GameSettings>.Instance.m_playerDataFacebookFriends, () =>
                                    {
                                    	Debug.Log("[JR API] Player's Friends registered!");
                                    });
                            });
                    });
        });
    }

    #region Login
    void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Is game shown: " + string.Format("Success Response: OnHideUnity Called {0}\n", isGameShown));
    }

    /// <summary>
    /// This coroutine runs only when started with StartCoroutine. It waits until the end of the
    /// current frame, then calls FacebookLogin with no callback.
    /// </summary>
    public IEnumerator FacebookLoginIfAvailable()
    {
        yield return new WaitForEndOfFrame();
        FacebookLogin();
    }

    public void FacebookLogin(System.Action callback = null)
    {
        // Without an initialised SDK nothing happens and the callback is never called. Once
        // initialised, the callback runs once on a null, error, cancel, success or empty result
        // alike.
        if(FB.IsInitialized)
        {
        var perms = new List<string>(){"public_profile", "email", "user_friends"};
            FB.LogInWithReadPermissions(perms, delegate (ILoginResult result)
            {
                if(result == null)
            {
                if(callback != null)
                {
                    callback();
                }
                return;
            }
            // Some platforms return the empty string instead of null.
            if (!string.IsNullOrEmpty(result.Error))
            {
                Debug.LogWarning(result.Error);
            }
            else if (result.Cancelled)
            {
                Debug.LogWarning("Login cancelled");
            }
            else if (!string.IsNullOrEmpty(result.RawResult))
            {
                // The flag is written only for a non-empty RawResult, and before the registration
                // chain starts.
                PlayerPrefs.SetInt(PlayerPrefsKeys.Facebook_AllowFacebookIntegration, 1);
                OnLoginComplete();
            }

            if(callback != null)
                {
                    callback();
                }
            });
        }
    }

    public void GetOwnFacebookInfo(System.Action handleFinished)
    {
        // Asks for id, name and a 130 by 130 picture in a single Graph request.
        string url = "/me?fields=id,name,picture.width(130).height(130)";
        FB.API(url, HttpMethod.GET, delegate (IGraphResult result)
        {
            // On a Graph error handleFinished is not called, so a caller waiting on it never
            // continues.
            if(result.Error != null)
            {
                Debug.LogError("[FB] " + result.Error);
                return;
            }
            Debug.Log("[FB] " + result.RawResult);

            // Fields missing from the response stay null in the new profile.
            var profile = new FacebookPlayerData();
            string name;
            if (Facebook.Unity.Utilities.TryGetValue(result.ResultDictionary, "name", out name))
            {
                profile.Name = name;
            }
            string id;
            if (Facebook.Unity.Utilities.TryGetValue(result.ResultDictionary, "id", out id))
            {
                profile.Id = id;
            }

            // Picture
            Dictionary<string, object> pic;
            // The URL sits under picture, then data, then url; each level is checked before it is
            // read.
            if (Facebook.Unity.Utilities.TryGetValue(result.ResultDictionary, "picture", out pic) && pic.ContainsKey("data"))
            {
                var pictureData = (Dictionary<string, object>)pic["data"];
                if (pictureData.ContainsKey("url"))
                {
                    profile.PictureURL = (string)pictureData["url"];
                    Debug.Log("Downloading picture...");
                    MonoSingleton<ImageCache>.Instance.CacheImage(profile.PictureURL);
                }
            }

            // Replaces rather than updates the stored profile, so earlier values are lost even
            // where this response lacks a field.
            MonoSingleton<GameSettings>.Instance.m_playerDataFacebook = profile;

            Debug.Log(string.Format("Name: {0}, FBID: {1}, PictureURL: {2}", MonoSingleton<GameSettings>.Instance.m_playerDataFacebook.Name, MonoSingleton<GameSettings>.Instance.m_playerDataFacebook.Id, MonoSingleton<GameSettings>.Instance.m_playerDataFacebook.PictureURL));

            if(handleFinished != null)
                handleFinished();

        });
    }



    public void GetFriendsListInfo(System.Action handleFinished)
    {
        // limit=100 caps this page at 100 friends, and only this one page is read.
        string url = "/me/friends?fields=id,name,picture.width(130).height(130)&limit=100";
        FB.API(url, HttpMethod.GET, delegate (IGraphResult result)
        {
            if(result.Error != null)
            {
                Debug.LogError("[FB] " + result.Error);
                return;
            }
            Debug.Log("[FB] " + result.RawResult);

            object friends;

            // handleFinished runs only when the response holds a data entry; an error or a missing
            // entry leaves the caller waiting.
            if(result.ResultDictionary.TryGetValue("data", out friends))
            {
                MonoSingleton<GameSettings>.Instance.CacheFacebookFriends((List<object>) friends);

                if(handleFinished != null)
                {
                    handleFinished();
                }
            }
        });
    }

    /// <summary>
    /// Unlike FacebookLogin, this does not check FB.IsInitialized first; the callback still runs
    /// once on every outcome.
    /// </summary>
    public void LoginForPublish(System.Action callback = null)
    {
        var perms = new List<string>(){"publish_actions"};
            FB.LogInWithPublishPermissions(perms, delegate (ILoginResult result)
            {
                if(result == null)
            {
                if(callback != null)
                {
                    callback();
                }
                return;
            }
            // Some platforms return the empty string instead of null.
            if (!string.IsNullOrEmpty(result.Error))
            {
                Debug.LogWarning(result.Error);
            }
            else if (result.Cancelled)
            {
                Debug.LogWarning("Login cancelled");
            }
            else if (!string.IsNullOrEmpty(result.RawResult))
            {
                PlayerPrefs.SetInt(PlayerPrefsKeys.Facebook_AllowFacebookIntegration, 1);
                Debug.LogWarning(result.RawResult);
                // A successful publish login reruns the whole profile and friend registration
                // chain.
                OnLoginComplete();
            }

            if(callback != null)
                {
                    callback();
                }
            });
    }
    #endregion

    #region Share - Invite Friends
    public void SendFriendInvites(System.Action callback = null)
    {
        FB.Mobile.AppInvite(
            new System.Uri("https://invite.example/app-link"),
            new System.Uri("https://images.example/invite.png"),
            delegate (IAppInviteResult result) {
                // The callback runs only for a non-empty successful result. Null, error, cancel
                // and empty results end without it, so rewards granted in the callback are granted
                // only on success.
                if(result == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(result.Error))
            {
                Debug.LogError(result.Error);
            }
            else if (result.Cancelled)
            {
                Debug.LogWarning(result.RawResult);
            }
            else if (!string.IsNullOrEmpty(result.RawResult))
            {
                Debug.LogWarning("[FB] Invite Ok: "+result.RawResult);
                if(callback != null)
                {
                    callback();
                }
            }
            else
            {
                Debug.Log("[FB] Empty response");
            }
        });
    }

    public void SendFriendRequest(System.Action callback = null)
    {
        List<object> recipientsUserIds = new List<object>() { "app_non_users" };
        FB.AppRequest("Hey! I'm playing Jumpy Rope!! Play too so we can compete on the leaderboards! :)",
            null,
            recipientsUserIds,
            null,
            0,
            string.Empty,
            string.Empty,
        delegate (IAppRequestResult result) {
                if(result == null)
            {
                if(callback != null)
                {
                    callback();
                }
                return;
            }
            if(!string.IsNullOrEmpty(result.Error))
            {
                Debug.LogWarning(result.Error);
            }
            // Some platforms return the empty string instead of null.
            else if(result.Cancelled)
            {
                Debug.LogWarning("Invites cancelled");
            }
            else if(!string.IsNullOrEmpty(result.RawResult))
            {
                Debug.LogWarning(result.RawResult);
                // Unlike SendFriendInvites, this grants the coin bonus itself, and the callback
                // below runs on every outcome, including null.
                MonoSingleton<GameSettings>.Instance.ReceiveCoinsBonusAdsInvites();
            }

            if(callback != null)
                {
                    callback();
                }
        });
    }
    #endregion

    /// <summary>
    /// Logs out only when the SDK is initialised and a user is logged in; the PlayerPrefs flag set
    /// on login is left as it is.
    /// </summary>
    public void FacebookLogout()
    {
        if (FB.IsInitialized)
        {
            if (FB.IsLoggedIn)
            {
                FB.LogOut();
            }
        }
    }
}
