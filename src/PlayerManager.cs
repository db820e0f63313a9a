/*
 * Wires the player object together. Awake caches the rigidbody, collider, animator, inventory,
 * customization and Player components, takes the PlayerData from GameSettings, broadcasts its
 * coins, score and highscore for the UI, and subscribes to the Player's rope collision and jump
 * events. Update and FixedUpdate forward to Player input and physics handling. SetupPlayer must
 * supply the Rope before perfect-jump coins can be awarded or the inventory reacts to rope
 * revolutions. A rope collision disables the player and stops any powerup, and OnDisable saves an
 * active recording.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Player))]
public class PlayerManager : MonoBehaviour {

    [SerializeField]
    private bool m_isDebuging;
    [SerializeField]
    private EnumGameMode m_gameMode;

    private PlayerData m_playerData;
    private Player m_player;
    private PlayerRecord m_compRecord;
    private PlayerPlayback m_compPlayback;
    private PlayerInventory m_compInventory;
    private CharCustomization m_charCustomization;
    private PowerupData m_currentPowerup;
    private Rope m_ropeController;
    /// <summary>
    /// The pose is captured in Awake and restored by RepositionPlayer.
    /// </summary>
    private Vector3 m_originalPosition;
    private Vector3 m_originalRotation;
    private Rigidbody m_rigidbody;
    private Collider m_collider;
    private Animator m_animator;

    public PlayerInventory Inventory {
        get{ return m_compInventory;}
    }

    public CharCustomization CharacterCustomization {
        get {return m_charCustomization;}
    }

    public PowerupData CurrentPowerup {
        get {return m_currentPowerup;}
    }

    public Rope RopeComponent {
        get{ return m_ropeController; }
    }

    public Rigidbody RigidbodyComponent {
        get{ return m_rigidbody;}
    }

    public Collider ColliderComponent {
        get{ return m_collider;}
    }

    public Animator AnimatorComponent {
        get{ return m_animator;}
    }

    public bool CanInteract {
        get { return m_player.CanInteract;}
    }

    void Awake(){
        m_rigidbody = GetComponent<Rigidbody>();
        if (m_rigidbody == null){
            Debug.LogError("Rigidbody not found");
        }

        m_originalPosition = transform.position;
        m_originalRotation = transform.eulerAngles;

        // Keeps the PlayerData reference from GameSettings; score and coin changes in this class
        // go through it.
        m_playerData = MonoSingleton<GameSettings>.Instance.PlayerData;

        // broadcast data to UI, etc..
        MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Player_Update_Coin, m_playerData);
        MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Player_Update_Score, m_playerData);
        MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Player_Update_Highscore, m_playerData);

        // inventory.
        m_compInventory = GetComponent<PlayerInventory>();

        if (m_compInventory == null){
            Debug.LogError("Inventory not found.");
        }

        m_compRecord = GetComponent<PlayerRecord>();
        if (m_compRecord != null){
            // Recording is optional. Without a PlayerRecord component it is skipped both here and
            // in OnDisable.
            m_compRecord.Setup(m_playerData);
        }

        // player component.
        m_animator = GetComponentInChildren<Animator>();
        if (m_animator == null){
            Debug.LogWarning("No Animator Controller found in player game object. Will get upon load.");
        }

        m_collider = GetComponentInChildren<Collider>();
        if (m_collider == null){
            Debug.LogWarning("Collider not found. Will get upon load.");
        }

        m_charCustomization = GetComponent<CharCustomization>();
        if (m_charCustomization == null){
            Debug.LogError("Character customization not found on this gameobject.");
        }

        m_player = GetComponent<Player>();
        if (m_player == null){
            Debug.LogError("No player component found.");
        }
        m_player.SetPlayer(m_gameMode, this);
        // Both handlers are removed again in OnDestroy.
        m_player.CollidedWithRope += PlayerCompCollidedWithRope;
        m_player.PlayerJumps += PlayerJumps;
    }

    /// <summary>
    /// Awards perfect-jump coins when the rope's accumulated angle lies strictly between 255 and
    /// 270, that is 300 and 315 shifted by -45. An angle of 260 qualifies, while 255 or 270 does
    /// not. Without a rope, nothing happens.
    /// </summary>
    void PlayerJumps (object sender, EventArgs e)
    {
        if (m_ropeController == null){
            return;
        }
        float ropeOrientationOffset = -45;
        float angleAccumulation = m_ropeController.AngleAccumulation;

        float CoinIdealThresholdLow = 300 + ropeOrientationOffset;
        float CoinIdealThresholdHigh = 315 + ropeOrientationOffset;

        if (angleAccumulation > CoinIdealThresholdLow &&
            angleAccumulation < CoinIdealThresholdHigh){
            m_playerData.PerfectJump(MonoSingleton<GameSettings>.Instance.Data.CoinsPerfectBase);
        }
    }

    /// <summary>
    /// Called with no argument it clears the powerup, and UsePowerup then does nothing.
    /// </summary>
    public void SetupPowerup(PowerupData powerup = null){
        m_currentPowerup = powerup;
    }

    /// <summary>
    /// Must run after Awake, because it uses the inventory found there.
    /// </summary>
    public void SetupPlayer(Rope rope){
        m_ropeController = rope;
        m_compInventory.Setup(this);
    }

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        m_player.HandleInput();
	}

    void FixedUpdate (){
        m_player.HandlePhysics();
    }

    /// <summary>
    /// Setting Score through the property raises NewScore and the score broadcast, so the UI shows
    /// zero.
    /// </summary>
    public void EnablePlayer(){
        // reset score.
        m_playerData.Score = 0;
        m_player.CalculateScreenBounds();
        m_player.EnableInteraction();
        m_player.EnablePhysicContraints(true);
    }

    public void DisablePlayer(){
        // Guarded by CanInteract, so nothing happens when the player is already unable to
        // interact.
        if (m_player.CanInteract){
            m_player.EnablePhysicContraints(false);
            m_player.DisableInteraction();
            m_compInventory.StopPowerup();
        }
    }

    // if a recording is active, stop it and save it.
    void OnDisable(){
        // Only an active recording is saved, to the filename PlayerRecord provides.
        if (m_compRecord != null && m_compRecord.IsRecording()){
            PlayerGameRecordingData data = m_compRecord.GetReplayInfo();
            PlayerGameRecordingData.Save(data, m_compRecord.ReplayFilename);
        }
    }
        
    void OnDestroy(){
        m_player.CollidedWithRope -= PlayerCompCollidedWithRope;
        m_player.PlayerJumps -= PlayerJumps;
    }

    public void LoadCharacter(){
        // Looks CharCustomization up again when Awake did not find it.
        if (m_charCustomization == null){
            m_charCustomization = GetComponent<CharCustomization>();
            if (m_charCustomization == null){
                Debug.LogError("Fuck off");
            }
        }
        m_charCustomization.LoadCharacterProps();
    }

    public void IncrementScore(){
        // Points are counted only while the player can interact.
        if (m_player.CanInteract){
            m_playerData.IncrementScore();
        }
    }

    public PlayerData GetPlayerData(){
        return m_playerData;
    }

    public bool IsAlive(){
        return m_player.CanInteract;
    }

    // returns the player to the default positions.
    public void RepositionPlayer(){
        transform.position = m_originalPosition;
        transform.eulerAngles = m_originalRotation;
    }
        
    private void PlayerCompCollidedWithRope(object sender, EventArgs e)
    {
        DisablePlayer ();
    }
}
