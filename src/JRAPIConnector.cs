/*
 * Singleton that talks to the leaderboard web service through Unity's WWW class: each public
 * method starts a coroutine that builds a GET URL or a form POST and waits until the request
 * finishes. The caller's callback runs only when no error came back. Fetched JSON is turned into
 * ScoreData entries through JsonHelper. Arena ids are sent one higher than the caller passes them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using System.Linq;
using System.Text;

public class JRAPIConnector : MonoSingleton<JRAPIConnector>
{
	bool m_hasReceivedData;

    const string kAPIUrl = "https://leaderboard-api.example";

    public override void Init(){
        base.Init();
    }

    /// <summary>
    /// The callback is called without a null check, so it must be non-null; on a failed request it
    /// is not called at all.
    /// </summary>
    public void FetchLeaderboard(int arenaId, string myFacebookId, Action<List<IScore>> callback){
        StartCoroutine(FetchScores(arenaId, myFacebookId, (List<IScore> r) =>
        {
            callback(r);
        }));
    }

    IEnumerator FetchScores(int arenaId, string myFacebookId, Action<List<IScore>> callback){
        // The server arena number is the local id plus one, e.g. arena 0 and Facebook id 42 give
        // the path /arena/1/42.
        string query = string.Format("{0}/arena/{1}/{2}", kAPIUrl, arenaId + 1, myFacebookId);
        Debug.Log("Fetching scores from " + query);
        WWW webHandle = new WWW(query);

        // Yielding the WWW object suspends the coroutine until the download ends.
        yield return webHandle;

        if(webHandle.error != null){
            Debug.LogError("[JR API]: " + webHandle.error);
        }else{
			m_hasReceivedData = true;
			
            OnlineScoresData[] scores = JsonHelper.getJsonArray<OnlineScoresData>(webHandle.text);
            List<IScore> parsedScores = new List<IScore>();
            for (int i = 0; i < scores.Length; i++)
            {
                // Each entry keeps the zero-based arena id the caller passed, not the one-based
                // number sent to the server.
                parsedScores.Add(new ScoreData(){
                    Score = scores[i].highscore,
                    FacebookId = scores[i].facebookid,
                    Name = scores[i].name,
                    ArenaId = arenaId
				
                });
            }

            callback(parsedScores);
        }
    }

    public void SubmitScore(int arenaId, IScore myScore, Action callback){
        StartCoroutine(SubmitScoreOnline(arenaId, myScore, () =>
        {
            if(callback != null){
                callback();
            }
        }));
    }

    IEnumerator SubmitScoreOnline(int arenaId, IScore score,  Action callback){

        WWWForm data = new WWWForm();
        // Same plus-one arena mapping as FetchScores.
        data.AddField("arenaid", arenaId + 1);
        data.AddField("fbid", score.FacebookId);
        data.AddField("score", score.Score);

        string query = string.Format("{0}/arena/send", kAPIUrl);
        WWW webHandle = new WWW(query, data);

        yield return webHandle;

        // On error the callback is skipped and nothing is logged.
        if(webHandle.error == null && webHandle.isDone){
            Debug.Log("[JR API] " + webHandle.text);

            if(callback != null){
                callback();
            }
        }

    }
	public void RegisterPlayerFriends(FacebookPlayerData playerData, List<FacebookPlayerData> friends, Action callback){
		StartCoroutine(RegisterPlayerFriendsAsync(playerData, friends, ()=>{
			if(callback != null){
				callback();
			}
		}));
	}

	IEnumerator RegisterPlayerFriendsAsync(FacebookPlayerData playerData, List<FacebookPlayerData> friends, Action callback){
		var sb = new StringBuilder();

		// Joins ids with commas and no trailing comma: ids 1, 2, 3 give "1,2,3", and an empty list
		// sends an empty string.
		for(int i =0; i < friends.Count; i ++){
			sb.Append(friends[i].Id);

			if(i != friends.Count - 1){
				sb.Append(",");
			}
		}
		WWWForm form = new WWWForm();
			form.AddField("fbid", playerData.Id);
			form.AddField("fbfriendsids", sb.ToString());
		string query = string.Format("{0}/player/setfriends", kAPIUrl);
		WWW webHandle = new WWW(query, form);
		yield return webHandle;

		if(webHandle.error == null && webHandle.isDone){

			Debug.Log("[JR API] " + webHandle.text);
			if(callback != null){
				callback();
			}
			}
	}

	public void RegisterPlayer(FacebookPlayerData playerData, Action callback){
		StartCoroutine(RegisterPlayerAsync(playerData, ()=>{
			if(callback != null){
				callback();
			}
		}));
	}

	IEnumerator RegisterPlayerAsync(FacebookPlayerData data, Action callback){
		WWWForm form = new WWWForm();
		form.AddField("name", data.Name);
		form.AddField("fbid", data.Id);

		string query = string.Format("{0}/player/new", kAPIUrl);

		WWW webHandle = new WWW(query, form);

		yield return webHandle;

		// Only this registration path logs a failed request; the callback still runs only on
		// success.
		if(webHandle.error == null){
            if(webHandle.isDone){
                Debug.Log("[JR API] " + webHandle.text);

                if(callback != null){
                    callback();
                }
			}
		}else{
			Debug.LogError(webHandle.error);
			
		}
	}

}
