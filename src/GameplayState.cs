/*
 * Runs single-player gameplay as a GameController state. Enter configures and resets the rope from
 * the current world and subscribes to its full revolutions. It then sets up the player and any
 * equipped powerup, restores a kept score after a paid continue, and starts a 3-second countdown
 * whose callback, StartGame, enables the rope. Execute waits for the player to die, stops the
 * rope, requests one screenshot and, after _timeToChangeScreen seconds, hands game over to the
 * controller. Exit reports the score to game services, analytics and a leaderboard, saves player
 * data, and undoes the subscriptions made in Enter.
 */
using UnityEngine;
using System.Collections.Generic;
using VoxelBusters.NativePlugins;
using UnityEngine.UI;
using VoxelBusters.Utility;
using SmartLocalization;
using System.Security.Cryptography;
using Facebook.Unity;

public class GameplayState : State<GameController>
{
	/// <summary>
	/// True from the start of Enter until the end of Exit.
	/// </summary>
	public bool IsActive = false;
	
	[SerializeField]
	private PlayerManager m_playerManager;
	
	/// <summary>
	/// Set in Enter and cleared at the end of Exit; HandleFullRevolution uses it to reach the UI.
	/// </summary>
	private GameController _owner;

	[SerializeField]
	private float _timeToChangeScreen = 1;

	[SerializeField]
	private float _timeDead;

	[SerializeField]
	private bool _tookScreenshot;

	/// <summary>
	/// enoughScore uses &gt;=, so with the default of 5 a score of exactly 5 qualifies.
	/// </summary>
	[SerializeField]
	private int m_minForContinuePlaying = 5;

	/// <summary>
	/// Set when this round resumed from a paid continue; it sends game over to GameOverEndScreen
	/// instead of GameOver(enoughScore).
	/// </summary>
	[SerializeField]
	private bool m_ContinuedPlaying;

	[SerializeField]
	private Rope m_ropeController;

	/// <summary>
	/// Scores that trigger confetti and a floating text; each one is compared for equality after
	/// every increment.
	/// </summary>
	[SerializeField]
	private int[] m_confetisAt;

	[SerializeField]
	private UIPowerupSlider m_powerupSlider;

    [SerializeField]
    private FacebookLeaderboardPromotion m_facebookLeadboardPromotion;

    [SerializeField]
	private CountDownText m_countDown;

	private Leaderboard m_leaderboard;

	public override void Enter(GameController arg)
	{
		IsActive = true;

		_owner = arg;

		m_ropeController = arg.RopeController;
		// The rope is configured and reset here, but it only moves once the countdown calls
		// StartGame.
		m_ropeController.ConfigureRope(_owner.CurrentWorld.RopeConfiguration);
		m_ropeController.FullRevolution += HandleFullRevolution;
		m_ropeController.ResetRope();

		// m_playerManager is taken from the controller only when it supplies exactly one manager;
		// otherwise the serialized value stays.
		if(arg.PlayerManager.Length == 1)
		{
			m_playerManager = arg.PlayerManager[0];

			m_playerManager.SetupPlayer(m_ropeController);
			m_playerManager.RepositionPlayer();
			m_playerManager.EnablePlayer();

			// A negative CurrentPowerup means none is equipped; the listener added here is removed
			// again in Exit.
			if(m_playerManager.GetPlayerData().CurrentPowerup >= 0)
			{
				PowerupData powerup = MonoSingleton<GameSettings>.Instance.Data.GetPowerup(m_playerManager.GetPlayerData().CurrentPowerup);
				m_powerupSlider.gameObject.SetActive(true);
				m_powerupSlider.SetPowerup(powerup);
				m_playerManager.SetupPowerup(powerup);
				MonoSingleton<Messenger>.Instance.AddListener(MessengerKeys.Powerup_Slider_Time_Disable, DisablePowerupUI);
			}
		}

		m_ContinuedPlaying = false;
		// This key exists only after a paid continue. Its score is restored and the key is
		// deleted, so it is used once.
		if(PlayerPrefs.HasKey(PlayerPrefsKeys.PayToContinue_KeepScore)) //Pay and continue last game
		{
			m_playerManager.GetPlayerData().Score  = PlayerPrefs.GetInt(PlayerPrefsKeys.PayToContinue_KeepScore);
			PlayerPrefs.DeleteKey(PlayerPrefsKeys.PayToContinue_KeepScore);
			m_ContinuedPlaying = true;
		}
		_timeDead = 0;
		_tookScreenshot = false;
		m_countDown.gameObject.SetActive(true);
		// The callback is assigned before StartTimer, so it is in place when the countdown ends.
		m_countDown.OnCountdownFinished = StartGame;
		m_countDown.StartTimer(3);
		
		/* Analytics:
		 * 3. Gameplay  Session (Rope and gameplay mecanics), players will enter on this state after configuring the character.
		 */
		Dictionary<string, object> parameters = new Dictionary<string, object> ()
		{
			{ "GameMode", (int)arg.GameMode },
			{ "Character", m_playerManager.GetPlayerData().CurrentCharacterId },
			{ "Environment", m_playerManager.GetPlayerData().CurrentEnvironmentId }
		};
		UnityEngine.Analytics.Analytics.CustomEvent("Enter Gameplay Session", parameters);
		_owner.UI.InitializeLeaderboard(m_playerManager.GetPlayerData().CurrentEnvironmentId);
	}

	public override void Execute(GameController arg)
	{
		//Do the gameplay stuff and wait for game over
		if(!m_playerManager.IsAlive ())
		{
			//Provide enough time to see the gameover animation
			_timeDead += Time.deltaTime;

			// DisableRope is called only while the rope still reports a non-zero speed.
			if(m_ropeController.CurrentSpeed != 0)
			{
				m_ropeController.DisableRope();
			}

			bool enoughScore = m_playerManager.GetPlayerData().Score >= m_minForContinuePlaying;
			//For Continue Playing
			//Take a Screenshot of the camera
			if(!_tookScreenshot)
			{
				// The flag flips before the coroutine starts, so only one screenshot is requested
				// per death; Enter clears it for the next round.
				_tookScreenshot = !_tookScreenshot;
				// A null texture is ignored. enoughScore is passed on, together with a value of
				// 0.4.
				StartCoroutine(arg.CameraScreenshot.TakeScreenshot((Texture2D tex) => 
				{
					if (tex != null)
						arg.UI.SetRawImageScreenshot (tex);
				}, enoughScore, 0.4f));
			}

			//For Continue Playing
			if(_timeDead > _timeToChangeScreen)
			{
				//Let the mainManager know that the gameplay is done
				arg.UI.GameOverPrepareUI();

				// This check runs on every frame after the delay has passed, e.g. with the default
				// 1 second, once the summed deltaTime since death exceeds 1.
				if(!m_ContinuedPlaying)
				{
					arg.GameOver(enoughScore);
				}
				else
				{
					arg.GameOverEndScreen();
				}
			}
		}
	}

	/// <summary>
	/// The score is read for game services, analytics and the leaderboard before DisablePlayer runs
	/// at the end.
	/// </summary>
	public override void Exit(GameController arg)
	{
		//Save the score at the end of each turn
		if(NPBinding.GameServices.IsAvailable())
			NPBinding.GameServices.ReportScoreWithGlobalID("World Ranking", m_playerManager.GetPlayerData().Score, OnScoreSubmitComplete);
		
		/* Analytics:
		 * 3. Gameplay Session (Rope and gameplay mecanics), players will exit this state after game over.
		 */
		Dictionary<string, object> parameters = new Dictionary<string, object> ()
		{
			{ "Score", m_playerManager.GetPlayerData().Score },
			{ "Best Score", m_playerManager.GetPlayerData().Highscore },
		};
		UnityEngine.Analytics.Analytics.CustomEvent("Exit Gameplay Session", parameters);

		//Save the current player data. Quit is paid but score is saved.
		MonoSingleton<GameSettings>.Instance.SavePlayerData();
		
		m_ropeController.ResetRope ();
		// Unsubscribing here stops revolutions after this state from adding to the score.
		m_ropeController.FullRevolution -= HandleFullRevolution;

		m_playerManager.DisablePlayer();

		m_powerupSlider.gameObject.SetActive(false);
		MonoSingleton<Messenger>.Instance.RemoveListener(MessengerKeys.Powerup_Slider_Time_Disable, DisablePowerupUI);

        // With a logged-in Facebook session, this round's score is sent together with the profile;
        // otherwise the branch below sends the Highscore.
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            ScoreData scoreData = new ScoreData();
            scoreData.ArenaId = m_playerManager.GetPlayerData().CurrentEnvironmentId;
            scoreData.Score = m_playerManager.GetPlayerData().Score;
            scoreData.FacebookId = MonoSingleton<GameSettings>.Instance.m_playerDataFacebook.Id;
            scoreData.Name = MonoSingleton<GameSettings>.Instance.m_playerDataFacebook.Name;
            scoreData.PhotoUrl = MonoSingleton<GameSettings>.Instance.m_playerDataFacebook.PictureURL;

            _owner.UI.SendLeaderboardScore(scoreData, null);
        }
        else
		{
			ScoreData scoreData = new ScoreData();
			// The name is the game-services alias only when the service is available and the user
			// is authenticated; otherwise it is "You".
			if (NPBinding.GameServices.IsAvailable() && NPBinding.GameServices.LocalUser.IsAuthenticated)
				scoreData.Name = NPBinding.GameServices.LocalUser.Alias;
			else
				scoreData.Name = "You";

			scoreData.ArenaId = m_playerManager.GetPlayerData().CurrentEnvironmentId;
			scoreData.Score = m_playerManager.GetPlayerData().Highscore;
			_owner.UI.SendLeaderboardLocalScore(scoreData, null);
		}

		IsActive = false;
		_owner = null;
	}

	public void StartGame()
	{
		m_ropeController.EnableRope ();
	}

	void DisablePowerupUI()
	{
		m_powerupSlider.gameObject.SetActive(false);
	}

	void OnScoreSubmitComplete(bool _success, string _error)
	{
		if(_success == false)
		{
			Debug.Log("[GameCenter] Well Shit: "+ _error);
		}
		else
		{
			Debug.Log("[GameCenter] Score sent!");
		}
	}

	/// <summary>
	/// Scores only while the player is alive. The loop checks every entry, so a value listed twice
	/// in m_confetisAt fires the effect twice.
	/// </summary>
	void HandleFullRevolution(object sender, RevolutionsEventArg e)
	{
		if(m_playerManager.IsAlive())
		{
			m_playerManager.IncrementScore();

            for (int i = 0; i < m_confetisAt.Length; i++)
            {
                if(m_playerManager.GetPlayerData().Score == m_confetisAt[i])
                {
                    string txtJumps = LanguageManager.Instance.GetTextValue("Jumps");
                    _owner.UI.FX_ShowText(m_playerManager.transform.position, Vector3.up, string.Format("{0} {1}", m_confetisAt[i], txtJumps));
                    MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Player_PS_Confetis);
                }
            }
        }
    }


}
