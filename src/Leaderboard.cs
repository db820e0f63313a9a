/*
 * Keeps one arena's score list, seeded with ten fixed default entries, and extends it with server
 * scores when the player is logged into Facebook. Server entries are merged by Facebook id, given
 * photo URLs from the stored friend list and sorted by score descending; then OnScoresReceived is
 * raised. Local scores can be inserted without a server round trip.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using System;

public class Leaderboard {

	public event EventHandler OnScoresReceived;
	int m_arenaId;
	List<IScore> m_scores;
	DateTime m_timeStamp;
	const int kMinutesFetchInterval = 15;
    /// <summary>
    /// Sorts the stored list in place and returns its first ten entries; the list always holds at
    /// least the ten defaults, which GetRange(0, 10) needs.
    /// </summary>
    public List<IScore> Scores { 
		get {
			m_scores = SortScores(m_scores);
			return m_scores.GetRange(0, 10);
		} 
	}
	
    protected virtual void RaiseOnScoresReceived()
    {
        if (OnScoresReceived != null)
        {
            OnScoresReceived(this, EventArgs.Empty);
        
            }
    }
	public Leaderboard(int arenaId){
		m_arenaId = arenaId;
		LoadDefaultData();
	}

	public void FetchOnlineLeaderboard(){
		
		if(FB.IsInitialized && FB.IsLoggedIn){
			// The list is reset to the defaults before each fetch, so earlier server and local
			// entries are dropped.
			m_scores.Clear();
			LoadDefaultData();

			MonoSingleton<JRAPIConnector>.Instance.FetchLeaderboard(m_arenaId,MonoSingleton<GameSettings>.Instance.m_playerDataFacebook.Id, (scores)=> {
				m_scores = MergeArraysAndSort(m_scores, scores);
				AddMissingScoreInfo();
				m_timeStamp = DateTime.Now;
				
				RaiseOnScoresReceived();
				
			});
		}


        
    }
	
	public void AddMissingScoreInfo(){
		for(int i =0; i < m_scores.Count;i ++){
			for(int j = 0; j < GameSettings.Instance.m_playerDataFacebookFriends.Count;j ++){
                //if we find a player which has same fb id we got from server and the fb id we got from login friends
                // set profile pic
				if(m_scores[i].FacebookId == GameSettings.Instance.m_playerDataFacebookFriends[j].Id){

					FacebookPlayerData playerData = GameSettings.Instance.m_playerDataFacebookFriends[j];
					
					//sets profile pic
					m_scores[i].PhotoUrl = playerData.PictureURL;
				}
			}
			
			// The player's own entry is matched separately against the player's Facebook data.
			if(m_scores[i].FacebookId == MonoSingleton<GameSettings>.Instance.m_playerDataFacebook.Id){
				m_scores[i].PhotoUrl = MonoSingleton<GameSettings>.Instance.m_playerDataFacebook.PictureURL;
			}
		}
	}


    

	public void AddLocalScore(IScore score, Action callback){

			
				// pos ends as the last index whose score is below the new one: 30 against the
				// sorted defaults ends at index 9 (score 10), and the sort then moves it below 35.
				// A score not above any entry, such as 5, is not added.
				int pos = -1;

				for(int j = 0 ; j < m_scores.Count; j++){

					if(score.Score > m_scores[j].Score){
						pos = j;
						
					}
				}
				
			
				if(pos >= 0){
					m_scores.Insert(pos, score);
				}
				
			
			m_scores = SortScores(m_scores);

			if(callback != null){
				callback();
			}
    }
	

	
	public void SubmitScore(IScore myScore, Action callback){
        MonoSingleton<JRAPIConnector>.Instance.SubmitScore(m_arenaId, myScore, () =>
        {
            if(callback != null){
                callback();
            }
        });
    }




	List<IScore> MergeArraysAndSort(List<IScore> currentScores, List<IScore> scores){

		var all = new List<IScore>();
		

		for(int i = 0; i < currentScores.Count; i++){
			all.Add( currentScores[i] );

		}


		for(int i =0; i < scores.Count; i++){

			bool addEntry = true;
			// A server entry is skipped when any collected entry has the same Facebook id. This
			// also drops repeats within the server list and any server entry with an empty id,
			// since all defaults have empty ids.
			for(int j = 0; j <all.Count; j ++){
				if(all[j].FacebookId == scores[i].FacebookId){
					addEntry = false;
				}
			}

			if(addEntry){
				all.Add(scores[i]);
			}
		}

		return SortScores(all);
	}

	/// <summary>
	/// In-place descending swap sort returning the same list: [10, 25, 35] becomes [25, 10, 35],
	/// then [35, 10, 25], then [35, 25, 10].
	/// </summary>
	List<IScore> SortScores(List<IScore> list){


		for(int i =0; i < list.Count; i ++){
			for(int j = i; j <= list.Count - 1; j++){

				if(list[j].Score > list[i].Score){
					var temp = list[j];
					list[j] = list[i];
					list[i] = temp;
				}
			}
		}
		return list;
	}

	void LoadDefaultData(){

		m_scores = new List<IScore>(){ 
				new DummyScoreData(10, "Player One", m_arenaId),
				new DummyScoreData(25, "Player Two", m_arenaId),
				new DummyScoreData(35, "Player Three", m_arenaId),
				new DummyScoreData(55, "Player Four", m_arenaId),
				new DummyScoreData(175, "Player Five", m_arenaId),
				new DummyScoreData(120, "Player Six", m_arenaId),
				new DummyScoreData(70, "Player Seven", m_arenaId),
				new DummyScoreData(350, "Player Eight", m_arenaId),
				new DummyScoreData(250, "Player Nine", m_arenaId),
				new DummyScoreData(500, "Player Ten", m_arenaId)
				};
	}
}
