/*
 * Sends a mobile Facebook app invite and reports the outcome. A non-empty successful result sets
 * m_successInvite and raises OnInviteComplete, and a cancel clears m_successInvite. Null, error
 * and empty results only return or log.
 */
using Facebook.Unity;
using UnityEngine;
using System;

public class FacebookInvite : MonoBehaviour
{
    private bool m_successInvite;

    public void InviteFriends()
    {
        FB.Mobile.AppInvite(new Uri("https://invite.example/app-link"), new Uri("https://images.example/invite.png"), HandleResult);
    }

    private void HandleResult(IResult result)
    {
        if (result == null)
        {
            return;
        }

        // Some platforms return the empty string instead of null.
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.LogError(result.Error);
        }
        else if (result.Cancelled)
        {
            Debug.LogWarning(result.RawResult);
            m_successInvite = false;
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Debug.LogWarning("[FB] Invite Ok: " + result.RawResult);
            m_successInvite = true;
            RaiseInviteComplete();
        }
        else
        {
            Debug.Log("[FB] Empty response");
        }
    }

    public event EventHandler OnInviteComplete;
    protected virtual void RaiseInviteComplete()
    {
        // Copying the event to a local first means a listener removed between the check and the
        // call cannot leave it null.
        var handler = OnInviteComplete;
        if (handler != null) handler(this, EventArgs.Empty);
    }
}
