/*
 * Defines the JSON shape of one server score row and the ScoreData entry that JRAPIConnector
 * builds from it. ScoreData holds the arena id, display name, Facebook id and photo URL that the
 * leaderboard UI reads.
 */
using System;
using UnityEngine;

[System.Serializable]
public class OnlineScoresData {
    /// <summary>
    /// Field names must match the JSON keys, since JsonUtility maps public fields by name.
    /// </summary>
    public string name;
    public int highscore;
    public string facebookid;
}

public class ScoreData : IScore
{
	int m_score;
    string m_facebookId;
	int m_arenaId;
	Texture2D m_facebookPhoto;
	string m_name;
	string m_photoUrl;

    public ScoreData(){
        // The id starts empty rather than null, matching the empty id of default entries in
        // comparisons.
        m_facebookId = string.Empty;
    }

    #region IScore implementation

    public int Score
    {
        get
        {
            return m_score;
        }
        set
        {
            m_score = value;
        }
    }

    public string FacebookId
    {
        get
        {
            return m_facebookId;
        }
        set
        {
            m_facebookId = value;
        }
    }

    public int ArenaId
    {
        get
        {
            return m_arenaId;
        }
        set
        {
            m_arenaId = value;
        }
    }

    public string Name
    {
        get
        {
            return m_name;
        }
        set
        {
            m_name = value;
        }
    }

    public Texture2D Photo
    {
        get
        {
            return m_facebookPhoto;
        }
        set
        {
            m_facebookPhoto = value;
        }
    }
    public string PhotoUrl{
		get {
			return m_photoUrl;
		}
		set {
			m_photoUrl = value;
		}
	}
    public void FetchFacebookImage(){
    }

    public void FetchFacebookName()
    {
    }
    #endregion
}
