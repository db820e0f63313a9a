/*
 * First game-over stage: a ten-second countdown runs toward the owner's end screen, and the player
 * can continue either by paying coins or by watching an ad. Enter stores the controller, starts
 * the countdown and wires both continue buttons. Execute lets a touch that ends outside the UI
 * skip a second. Exit hides the countdown, removes the button listeners and clears the owner. The
 * button lambdas read the stored owner, so they rely on Enter having run and Exit not having
 * cleared it yet.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Advertisements;

public class GameOverState : State<GameController>
{
    /// <summary>
    /// Set in Enter and cleared in Exit; the button and ad callbacks read it later.
    /// </summary>
    private GameController m_owner;

    public bool IsActive;

    [SerializeField]
    private CountDownText m_countDown;

    [Header("Continue At GameOver")]
    [SerializeField]
    private Button m_continuePayWithCoins;
    [SerializeField]
    private Text m_continuePayWithText;
    [SerializeField]
    private Button m_continuePayWithVideo;
    [SerializeField]
    private int m_priceToContinue = 50;

	public override void Enter(GameController arg)
	{
		m_owner = arg;
	    IsActive = true;

        m_countDown.gameObject.SetActive(true);
        m_countDown.OnCountdownFinished = arg.GameOverEndScreen;

	    m_countDown.StartTimer(10);

	    SetupTwoStepGameOver();
    }

    public override void Execute(GameController arg)
	{
        // Passes the first touch's fingerId when a touch exists and -1 otherwise, so touches on UI
        // such as the continue buttons do not skip time.
        if (EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1) == false)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    m_countDown.SkipSecond();
                }
            }
        }
    }

	public override void Exit(GameController arg)
	{
	    m_countDown.gameObject.SetActive(false);
        // Removing the listeners here keeps the next Enter from stacking a second copy of each
        // handler.
        m_continuePayWithCoins.onClick.RemoveAllListeners();
	    m_continuePayWithVideo.onClick.RemoveAllListeners();

        IsActive = false;
        m_owner = null;
    }

    private void SetupTwoStepGameOver()
    {
        // The video button only accepts clicks if an ad was ready when this setup ran.
        m_continuePayWithVideo.enabled = Advertisement.IsReady();
        m_continuePayWithCoins.onClick.AddListener(() =>
        {
            if (m_owner.PlayerManager.Length > 0 && m_owner.PlayerManager[0].GetPlayerData().CanPurchase(m_priceToContinue))
            {
                if (m_owner.PlayerManager[0].GetPlayerData().Buy(m_priceToContinue))
                {
                    m_countDown.StopTimer();
                    m_owner.ContinueGame();
                }
            }
        });
        m_continuePayWithVideo.onClick.AddListener(() =>
        {
            if (Advertisement.IsReady())
            {
                // Stopping the countdown first keeps it from reaching the end screen while the ad
                // plays.
                m_countDown.StopTimer();
                ShowOptions options = new ShowOptions();
                // Every ad result continues the game, skipped or failed ones included; the null
                // check covers Exit having run before the callback.
                options.resultCallback = result =>
                {
                    if (m_owner == null)
                    {
                        Debug.LogError("Well shit. .. now what?");
                        return;
                    }

                    m_owner.ContinueGame();
                    
                };
                Advertisement.Show(null, options);
            }
        });
    }
}
