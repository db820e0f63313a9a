/*
 * Posts a score to the Facebook Graph "/me/scores" endpoint only when FBLogin reports publish
 * permission; without it nothing is sent and the callback never runs.
 */
using UnityEngine;
using System.Collections.Generic;

public static class FBShare 
{	
    public static void PostScore(int score, System.Action callback = null)
    {
        if (FBLogin.HasPublishActions)
        {
            var scoreData = new Dictionary<string, string>() { { "score", score.ToString() } };

            Facebook.Unity.FB.API("/me/scores", Facebook.Unity.HttpMethod.POST, delegate (Facebook.Unity.IGraphResult result) {
                Debug.Log("PostScore Result: " + result.RawResult);
                // The callback runs once the request completes, whatever the result; the raw
                // response is only logged.
                if (callback != null)
                {
                    callback();
                }
            }, scoreData);
        }
        else
        {
        }
    }

    private static Facebook.Unity.FacebookDelegate<Facebook.Unity.IGraphResult> cl;
}
