/*
 * Simple score entry built from a score, name and arena id, which Leaderboard uses for its ten
 * default rows; the photo and photo URL stay null until set.
 */
using UnityEngine;
using Facebook.Unity;

public class DummyScoreData : IScore {
	
	int m_arenaId;
	string m_name;
	Texture2D m_photo;
	int m_score;
	 string m_photoUrl;
	public DummyScoreData(int score, string name, int arenaId){
		m_score = score;
		m_name = name;
		m_arenaId = arenaId;
	}
	#region IScore implementation
	public int ArenaId
	{
		get {
			return m_arenaId;
		}
        set {
            m_arenaId = value;
        }
	}

	public string Name
	{
		get {
			return m_name;
		}
        set {
            m_name = value;
        }
	}

	public Texture2D Photo
	{
		get {
			return m_photo;
		}
        set {
            m_photo = value;
        }
	}

	public int Score
	{
		get {
			return m_score;
		}
        set {
            m_score = value;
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
	/// <summary>
	/// The id is always empty and writes are ignored, so MergeArraysAndSort drops any server entry
	/// whose id is also empty.
	/// </summary>
	public string FacebookId
	{
		get {
			return string.Empty;
		}
        set {
        }
	}
	#endregion
}
