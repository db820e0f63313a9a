/*
 * Turns touches into jumps: HandleInput tracks one finger per player, records when it began and
 * how long it was held, and sets m_isJumping on release. HandlePhysics then calls Jump while
 * grounded, which turns the hold time into extra upward force, plays a clip, raises an event and
 * broadcasts messages. While interaction is enabled, collisions with the rope or the ground switch
 * between the falling and grounded states, and animator parameters mirror these flags. SetPlayer
 * must run before EnableInteraction, Jump or any animator update, because those read
 * m_playerManager.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Player : MonoBehaviour
{
    public event EventHandler CollidedWithRope;
    public event EventHandler PlayerJumps;

    /// <summary>
    /// Copying the delegate into a local means the null check and the call see the same invocation
    /// list even if a handler unsubscribes in between; RaisePlayerJumps follows the same pattern.
    /// </summary>
    protected virtual void RaiseCollidedWithRope()
    {
        EventHandler handler = CollidedWithRope;
        if(handler != null)
        {
            handler(this, EventArgs.Empty);
        }
    }

    protected virtual void RaisePlayerJumps()
    {
        EventHandler handler = PlayerJumps;
        if (handler != null)
        {
            handler(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// This flag gates collision handling, HandleInput and HandlePhysics.
    /// </summary>
    public bool CanInteract
    {
        get { return m_canInteract; }
        set { m_canInteract = value; }
    }

    /// <summary>
    /// HandleInput clamps m_touchHoldTime to this value, which caps the extra force a long hold can
    /// add.
    /// </summary>
    [SerializeField]
    private float m_maxHoldTime = 1.0f;

    /// <summary>
    /// This is the upward force added per second of hold time, on top of m_jumpVelocity, in Jump.
    /// </summary>
    [SerializeField]
    [Range(0.1f, 5.0f)]
    private float m_jumpVelocityHold;

    [SerializeField]
    private float m_jumpVelocity;
    [SerializeField]
    private ForceMode m_forceMode;
    [SerializeField]
    protected bool m_canInteract;

    [SerializeField]
    private bool m_goGoofyOnFall = true;

    [SerializeField]
    private float m_upGoofyForce = 10;

    [SerializeField]
    private float m_torqueGoofyForce = 25;

    [SerializeField]
    protected float m_currentHoldTime;

    /// <summary>
    /// This chooses which screen region HandleInput accepts touches from.
    /// </summary>
    protected EnumGameMode m_playerId;

    /// <summary>
    /// A value of -1 means no finger is currently claimed.
    /// </summary>
    private int m_fingerTouchId;
    protected float m_touchBeginTime;
    /// <summary>
    /// This grows by deltaTime while the finger is held and is overwritten with the full press
    /// duration on release.
    /// </summary>
    protected float m_touchHoldTime;

    private ISwipeMovement m_swipeDown;

    private Rect m_fullScreenRect;
    private Rect m_halfScreenLeftRect;
    private Rect m_halfScreenRightRect;

    private bool m_isGrounded;
    protected bool m_isJumping;
    private bool m_isHoldingJump;
    private bool m_isCollidingWithRope;

    private PlayerManager m_playerManager;
    private PlayerRecord m_recordingComponent;
    private AudioPlayer m_audioPlayerComp;

    private int m_animHashIsGrounded;
    private int m_animHashPushJump;
    private int m_animHashIsHoldingJump;
    private int m_animHashVSpeed;
    private int m_animHashFallTrigger;
    private int m_animHashJumpType;
    private int m_animHashWaitImpatientlyBool;
    private int m_animHashCheerTrigger;
    private int m_animHashIsJumpingBool;

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so jump types run from 0 to 5.
    /// </summary>
    private const int kAnimJumpTypes = 6;

    private int m_nextAnimJumpType;

    public virtual void Awake()
    {
        // Multi-touch lets two players each press on their own half of the screen at the same
        // time.
        Input.multiTouchEnabled = true;
        m_fingerTouchId = -1;

        CalculateScreenBounds();

        m_audioPlayerComp = GetComponent<AudioPlayer>();
        if (m_audioPlayerComp == null)
        {
            Debug.LogError("No audioplayer found");
        }

        // The recorder is optional, and Jump checks it for null.
        m_recordingComponent = GetComponent<PlayerRecord>();

        // The player starts grounded, so the first released touch can jump at once.
        m_isGrounded = true;
        m_isCollidingWithRope = false;
        m_isJumping = false;
        m_isHoldingJump = false;
        m_touchBeginTime = 0.0f;

        m_animHashIsGrounded = Animator.StringToHash("IsGrounded");
        m_animHashVSpeed = Animator.StringToHash("vSpeed");
        m_animHashIsHoldingJump = Animator.StringToHash("HoldJump");
        m_animHashPushJump = Animator.StringToHash("PushJump");
        m_animHashFallTrigger = Animator.StringToHash("FallDownTrigger");
        m_animHashJumpType = Animator.StringToHash("JumpType");
        m_animHashWaitImpatientlyBool = Animator.StringToHash("WaitImpatiently");
        m_animHashCheerTrigger = Animator.StringToHash("Cheer");
        m_animHashIsJumpingBool = Animator.StringToHash("IsJumping");

        m_swipeDown = new SwipeDown();
    }
    
    private void OnCollisionEnter(Collision collision)
    {
        if(m_canInteract)
        {
            // HIT ROPE
            if (m_isCollidingWithRope == false && collision.gameObject.tag == Tags.RopeComponent)
            {
                // FallDown sets m_isCollidingWithRope, so further contacts with rope pieces do
                // nothing until OnCollisionExit clears the flag.
                FallDown();
            }

            // HIT GROUND
            if (m_isGrounded == false && collision.gameObject.tag == Tags.Ground)
            {
                // Landing is handled only while airborne, so resting contacts with the ground do
                // not rebroadcast Player_Fall.
                HitsGround();
            }
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (m_canInteract)
        {
            if (m_isCollidingWithRope == true && collision.gameObject.tag == Tags.RopeComponent)
            {
                // Clearing the flag lets the next rope contact count as a new fall.
                m_isCollidingWithRope = false;
            }
        }
    }

    public void SetPlayer(EnumGameMode player, PlayerManager playerManager)
    {
        m_playerId = player;
        m_playerManager = playerManager;
    }

    public virtual void EnableInteraction()
    {
        m_canInteract = true;
        m_isCollidingWithRope = false;
        m_touchBeginTime = 0.0f;
        // This clears the impatient pose that RaiseAnimation sets after a fall.
        m_playerManager.AnimatorComponent.SetBool(m_animHashWaitImpatientlyBool, false);
    }

    public void DisableInteraction()
    {
        // When m_goGoofyOnFall is set, this frees the body and kicks it before input stops.
        EnablePhysicContraints(false);
        m_canInteract = false;
    }

    public void EnablePhysicContraints(bool enable)
    {
        if (m_goGoofyOnFall)
        {
            if (enable)
            {
                // These constraints leave only vertical movement, with no rotation.
                m_playerManager.RigidbodyComponent.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
            }
            else
            {
                m_playerManager.RigidbodyComponent.constraints = RigidbodyConstraints.None;
                // Adding a vector of length at most 1 to the unit up vector keeps the result from
                // pointing below the plane perpendicular to transform.up, and normalizing makes
                // the impulse exactly m_upGoofyForce.
                m_playerManager.RigidbodyComponent.AddForce((transform.up + UnityEngine.Random.insideUnitSphere).normalized * m_upGoofyForce, ForceMode.Impulse);
                m_playerManager.RigidbodyComponent.AddTorque(transform.right * m_torqueGoofyForce, ForceMode.Impulse);
            }
        }
    }

    public virtual void HandleInput()
    {
        if (m_canInteract)
        {
            if (Input.touchCount > 0)
            {
                // The first Began touch inside this player's region claims its finger id, which is
                // followed until it ends, even outside the region. Other fingers are ignored until
                // then.
                foreach (Touch touch in Input.touches)
                {
                    // A finger that has already been claimed is followed even after it leaves the
                    // left half; unclaimed touches count only inside it.
                    if (m_playerId == EnumGameMode.PlayerOne && (m_halfScreenLeftRect.Contains(touch.position) || m_fingerTouchId == touch.fingerId))
                    {
                        // A new press is taken only when no finger is claimed, so a second finger
                        // cannot restart a jump in progress.
                        if (m_fingerTouchId == -1 && touch.phase == TouchPhase.Began)
                        {
                            m_isJumping = false;
                            m_isHoldingJump = true;
                            m_fingerTouchId = touch.fingerId;
                            m_touchBeginTime = Time.time;
                        }
                        else if (m_fingerTouchId == touch.fingerId && (touch.phase == TouchPhase.Stationary ||
                                                                       touch.phase == TouchPhase.Moved))
                        {
                            // This per-frame sum is provisional, because release replaces it with
                            // the measured duration.
                            m_touchHoldTime += Time.deltaTime;
                        }
                        else if (m_fingerTouchId == touch.fingerId && (touch.phase == TouchPhase.Ended ||
                                                                       touch.phase == TouchPhase.Canceled))
                        {
                            m_fingerTouchId = -1;
                            m_isHoldingJump = false;
                            m_isJumping = true;
                            // For example, a touch that began at 2.0 s and ended at 2.6 s gives
                            // 0.6 s, which is then clamped below.
                            m_touchHoldTime = Time.time - m_touchBeginTime;
                        }

                        // Every touch accepted in this region is passed to the swipe detector,
                        // which calls UsePowerup.
                        m_swipeDown.Swipe(touch, 0.05f, UsePowerup);
                    }
                    else if (m_playerId == EnumGameMode.PlayerTwo && (m_halfScreenRightRect.Contains(touch.position) || m_fingerTouchId == touch.fingerId))
                    {
                        if (m_fingerTouchId == -1 && touch.phase == TouchPhase.Began)
                        {
                            m_isJumping = false;
                            m_isHoldingJump = true;
                            m_fingerTouchId = touch.fingerId;
                            m_touchBeginTime = Time.time;
                        }
                        else if (m_fingerTouchId == touch.fingerId && (touch.phase == TouchPhase.Stationary ||
                                                                       touch.phase == TouchPhase.Moved))
                        {
                            m_touchHoldTime += Time.deltaTime;
                        }
                        else if (m_fingerTouchId == touch.fingerId && (touch.phase == TouchPhase.Ended ||
                                                                        touch.phase == TouchPhase.Canceled))
                        {
                            m_fingerTouchId = -1;
                            m_isHoldingJump = false;
                            m_isJumping = true;
                            m_touchHoldTime = Time.time - m_touchBeginTime;
                        }

                        m_swipeDown.Swipe(touch, 0.05f, UsePowerup);
                    }
                    else if (m_playerId == EnumGameMode.SinglePlayer && m_fullScreenRect.Contains(touch.position))
                    {
                        if (m_fingerTouchId == -1 && touch.phase == TouchPhase.Began)
                        {
                            m_isJumping = false;
                            m_isHoldingJump = true;
                            m_fingerTouchId = touch.fingerId;
                            m_touchBeginTime = Time.time;
                        }
                        else if (m_fingerTouchId == touch.fingerId && (touch.phase == TouchPhase.Stationary ||
                                                                       touch.phase == TouchPhase.Moved))
                        {
                            m_touchHoldTime += Time.deltaTime;
                        }
                        else if (m_fingerTouchId == touch.fingerId && (touch.phase == TouchPhase.Ended ||
                                                                        touch.phase == TouchPhase.Canceled))
                        {
                            m_fingerTouchId = -1;
                            m_isHoldingJump = false;
                            m_isJumping = true;
                            m_touchHoldTime = Time.time - m_touchBeginTime;
                        }

                        m_swipeDown.Swipe(touch, 0.05f, UsePowerup);
                    }
                }
            }
            // For example, a 1.4 s hold with m_maxHoldTime of 1.0 is cut to 1.0.
            if (m_touchHoldTime > m_maxHoldTime)
            {
                m_touchHoldTime = m_maxHoldTime;
            }

            UpdateAnimatorStates();
            // The rects are rebuilt on every call so they follow changes to the screen size.
            CalculateScreenBounds();
        }
    }

    public void UsePowerup(float swipeDeltaY)
    {
        m_playerManager.Inventory.UsePowerup();
    }

    public void UpdateAnimatorStates()
    {
        m_playerManager.AnimatorComponent.SetBool(m_animHashIsGrounded, m_isGrounded);

        // Jump type and IsJumping are sent only while grounded; in the air the animator gets the
        // vertical velocity instead.
        if (m_isGrounded)
        {
            m_playerManager.AnimatorComponent.SetInteger(m_animHashJumpType, m_nextAnimJumpType);
            m_playerManager.AnimatorComponent.SetBool(m_animHashIsJumpingBool, m_isJumping);
        }
        else
        {
            m_playerManager.AnimatorComponent.SetFloat(m_animHashVSpeed, m_playerManager.RigidbodyComponent.velocity.y);
        }
    }

    public void HandlePhysics()
    {
        // Jump clears both m_isJumping and m_isGrounded, so each release fires one jump until
        // HitsGround or FallDown grounds the player again.
        if (m_canInteract && m_isGrounded && m_isJumping)
        {
            // The chosen type, 0 to 5, reaches the animator through UpdateAnimatorStates the next
            // time the player is grounded.
            m_nextAnimJumpType = UnityEngine.Random.Range(0, kAnimJumpTypes);
            Jump();
        }
    }

    private void Jump()
    {
        if (m_recordingComponent != null && m_recordingComponent.CanRecord)
        {
            // Recording happens before the hold time is reset below, so the frame keeps the real
            // values.
            m_recordingComponent.RecordNewFrame(m_touchBeginTime, m_touchHoldTime);
        }

        m_isGrounded = false;
        m_isJumping = false;
        m_isHoldingJump = false;
        m_currentHoldTime = m_touchHoldTime;
        // The force is up × (m_jumpVelocity + hold × m_jumpVelocityHold); with 5, a hold of 0.5 s
        // and 2, it is 6 along transform.up, applied with m_forceMode.
        var force = transform.up * m_jumpVelocity + transform.up * m_currentHoldTime * m_jumpVelocityHold;
        m_currentHoldTime = 0.0f;
        // Resetting the hold time makes the next jump start its charge from zero.
        m_touchHoldTime = 0.0f;
        m_playerManager.RigidbodyComponent.AddForce(force, m_forceMode);

        m_audioPlayerComp.PlayNextClip();

        RaisePlayerJumps();
        
        MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Player_Jump);
        MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Player_PS_SmokePuff);
    }

    public void HitsGround()
    {
        m_isGrounded = true;
        // Zeroing the velocity stops any bounce or sliding on landing.
        m_playerManager.RigidbodyComponent.velocity = Vector3.zero;
        MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Player_Fall);
    }

    public void FallDown()
    {
        m_isCollidingWithRope = true;
        m_isJumping = false;
        m_isHoldingJump = false;
        // Marking the player grounded ends the airborne state, so HandleInput and HandlePhysics
        // can start a new jump.
        m_isGrounded = true;
        m_playerManager.AnimatorComponent.SetTrigger(m_animHashFallTrigger);
        // Invoke finds the method by its name string, so renaming RaiseAnimation would silently
        // stop this call.
        Invoke("RaiseAnimation", 0.5f);
        MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Player_FallsDown);
        RaiseCollidedWithRope();
        UpdateAnimatorStates();
    }

    public void RaiseAnimation()
    {
        m_playerManager.AnimatorComponent.SetBool(m_animHashWaitImpatientlyBool, true);
    }

    public void CalculateScreenBounds()
    {
        m_fullScreenRect = new Rect(0, 0, Screen.width, Screen.height);
        // Integer division splits the screen, so a 1080-wide screen gives halves of 0–540 and
        // 540–1080.
        m_halfScreenLeftRect = new Rect(0, 0, Screen.width / 2, Screen.height);
        m_halfScreenRightRect = new Rect(Screen.width / 2, 0, Screen.width / 2, Screen.height);
    }
}
