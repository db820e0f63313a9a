/*
 * Signs the local player in to Game Center at start when the stored preference allows it, and
 * reports failed sign-ins to Unity Analytics as an "Error:GameCenter" event carrying the error
 * text.
 */
using System.Collections;
using UnityEngine;
using VoxelBusters.NativePlugins;
using SmartLocalization;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class GameCenterIntegration : MonoBehaviour
{
    void Start()
    {
        //Check if login is allowed
        if (PlayerPrefs.GetInt(PlayerPrefsKeys.GameCenter_AllowGameCenterLogin, 1) == 1)
        {
            StartCoroutine(LoginToGameCenterIfAvailable()); 
        }
    }

    public IEnumerator LoginToGameCenterIfAvailable()
    {
        // Authentication waits until the end of the frame, and is skipped when the service is
        // unavailable or the player is already signed in.
        yield return new WaitForEndOfFrame();

        if (NPBinding.GameServices.IsAvailable() && !NPBinding.GameServices.LocalUser.IsAuthenticated)
        {
            NPBinding.GameServices.LocalUser.Authenticate(OnAuthenticationComplete);
        }
    }

    private void OnAuthenticationComplete(bool _success, string _error)
    {
        if (_success)
        {
            Debug.Log("Sign In Ok! " + NPBinding.GameServices.LocalUser.ToString());
        }
        else
        {
            Debug.LogWarning("Sign In Failed: " + _error);

            Analytics.CustomEvent(
                "Error:GameCenter",
                new Dictionary<string, object> {
                    { "Message", _error },
                }
            );
        }
    }

}
