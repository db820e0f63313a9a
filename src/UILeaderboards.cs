/*
 * Rebuilds the leaderboard list: removes the existing rows, then creates one row per score in the
 * given order, with ranks starting at 1.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

public class UILeaderboards : MonoBehaviour
{
	[SerializeField] GameObject m_container;
	[SerializeField] UILeaderboardItem m_uiRankItemPrefab;

	
	
    public void GenerateLeaderboard(List<IScore> scores){
		CleanData();
		
		for(int i =0; i < scores.Count; i ++ ){
			var rankItem = Instantiate(m_uiRankItemPrefab) as UILeaderboardItem;
			rankItem.transform.SetParent(m_container.transform, false);

			// A row is highlighted only when player data exists and its non-empty Facebook id
			// matches the score's, so default entries with empty ids never are.
			bool isPlayer = false;
            // temporary fix. 
			if(GameSettings.Instance.m_playerDataFacebook != null)
			 isPlayer = scores[i].FacebookId == GameSettings.Instance.m_playerDataFacebook.Id && scores[i].FacebookId != string.Empty;
			
			rankItem.Setup((i + 1).ToString(), scores[i], isPlayer);
		}
	}

	void CleanData(){
		var transforms = new List<Transform>();
		foreach(Transform item in m_container.transform){
			transforms.Add(item);
		}

		for(int i = 0;i <transforms.Count; i++){
			Destroy(transforms[i].gameObject);
		}
	}
}
