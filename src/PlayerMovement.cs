/*
 * Drives one player character. FixedUpdate eases speed toward a maximum or toward zero from the
 * input and moves the body. Update spawns a timed distraction when the cooldown is full, freezes
 * movement briefly after spawning, refills the cooldown and picks the sprite animation. Touching
 * an Enemy trigger sets gotHit, which blocks movement and spawning until the next physics step
 * clears it. Animation states go through SetAnimationState so that a running distraction swaps
 * each base state for its distracted variant.
 */
using UnityEngine;

namespace EvviTro
{
    public class PlayerMovement : MonoBehaviour
    {
        [Header("Speed Variables")]
        [SerializeField] private float maxSpeed = 10f;
        /// <summary>
        /// Acceleration and deceleration are Lerp rates scaled by the fixed timestep, so speed
        /// closes a fraction of the remaining gap each physics step rather than rising linearly.
        /// </summary>
        [SerializeField, Range(.5f, 5)] private float acceleration = 0.1f;
        [SerializeField, Range(.5f, 5)] private float deceleration = 0.1f;

        [Header("Other Player")]
        [SerializeField] private Collider2D otherPlayerCollider;

        [Header("Spawn Distraction Variables")]
        public bool gotHit = false;
        [SerializeField] private float distractionTime = 3f;
        [System.NonSerialized] public float cooldown;
        [SerializeField] public float cooldownTime = 5f;
        [SerializeField] private float stopMovingWhenDistractingTime = 2f;
        [SerializeField] private GameObject distraction;

        [Header("Sounds")]
        [SerializeField] private AudioClip distractSound;
        [SerializeField] private AudioClip caughtSound;
        [SerializeField] private AudioClip cooldownSound;

        private float speed = 0f;
        private Vector2 direction = Vector2.up;
        private bool distractionActive;
        private float distractionTimeStart = 0f;
        private bool distractInputPressed;
        private bool stopMoving;
        /// <summary>
        /// Time since the last spawn while movement is frozen; it is set to 0 on every spawn before
        /// it is ever read, so its start value has no effect.
        /// </summary>
        private float stopMovingWhenDistractingTimeStart = 50f;

        private Rigidbody2D rb;
        private AudioSource audioSource;
        private GameObject spawnedDistraction;
        private InputHandler inputHandler;
        private SpriteAnimator spriteAnimator;

        private void Start()
        {
            // Registers this player with the shared Manager list, so Manager.instance must exist
            // before this Start runs.
            Manager.instance.players.Add(this);
            inputHandler = GetComponent<InputHandler>();
            spriteAnimator = GetComponent<SpriteAnimator>();
            audioSource = GetComponent<AudioSource>();

            rb = GetComponent<Rigidbody2D>();

            // Start with a full cooldown
            cooldown = cooldownTime;

            // Ignore collision between players
            Physics2D.IgnoreCollision(otherPlayerCollider, GetComponent<Collider2D>());
        }

        private void FixedUpdate()
        {
            if (inputHandler.Move != Vector2.zero && !stopMoving && !gotHit)
            {
                // Direction only changes while there is input, so after release the body keeps
                // gliding along the last heading while it slows.
                direction = inputHandler.Move.normalized;

                // Acceleration and max speed
                if(speed <= maxSpeed)
                {
                    // With maxSpeed 10, acceleration 1 and a 0.02 s step, speed goes 0 → 0.2 →
                    // 0.396, closing 2% of the gap each step. Lerp alone only approaches maxSpeed,
                    // and the clamp below catches any excess, such as after maxSpeed is lowered in
                    // the Inspector.
                    speed = Mathf.Lerp(speed, maxSpeed, acceleration * Time.fixedDeltaTime);
                }

                if(speed > maxSpeed)
                {
                    speed = maxSpeed;
                }
            }
            else
            {
                // Deceleration and resetting speed
                if(speed >= 0f)
                {
                    // Without input, or while frozen or hit, speed decays toward 0 in the same
                    // proportional way at deceleration's rate.
                    speed = Mathf.Lerp(speed, 0f, deceleration * Time.fixedDeltaTime);
                }

                if(speed < 0f)
                {
                    speed = 0f;
                }
            }
            
            rb.MovePosition(rb.position + direction * speed * Time.fixedDeltaTime);

            // gotHit is cleared after each move. Unity calls OnTriggerStay2D after FixedUpdate
            // within the physics step, so an enemy still touching sets it again, and the next
            // FixedUpdate treats the player as blocked.
            gotHit = false;
        }

        private void Update()
        {
            // The distractInputPressed comparison acts as a latch. It stays true after a press
            // until the distraction expires, so holding or pressing the button again cannot spawn
            // a second one.
            if (inputHandler.Distract && cooldown >= cooldownTime && !gotHit)
            {
                // Spawns distraction at the player's position, facing the movement direction
                if (distraction != null && distractInputPressed != inputHandler.Distract)
                {
                    spawnedDistraction = Instantiate(distraction, transform.position, Quaternion.identity);
                    audioSource.PlayOneShot(distractSound);
                    // Points the spawned object's up axis along the last movement heading.
                    spawnedDistraction.transform.up = direction;
                    spawnedDistraction.GetComponent<Distraction>().owner = gameObject;

                    distractionActive = true;
                    // Resetting the freeze counter and setting stopMoving halts input-driven
                    // movement until the counter passes stopMovingWhenDistractingTime further
                    // down.
                    stopMovingWhenDistractingTimeStart = 0f;
                    stopMoving = true;
                    // Swaps the current animation for its distracted variant at once. If the
                    // current state is already a variant, nothing changes.
                    SetAnimationState(spriteAnimator.state, distractionActive, false);
                }

                Debug.Log("Space Pressed");
                distractInputPressed = inputHandler.Distract;
            }

            // Animation State Control
            if (gotHit)
            {
                // Keeps the Stuck state that OnTriggerStay2D set instead of overwriting it.
                SetAnimationState(AnimationState.Stuck, distractionActive, false);
            }
            else if (speed < 0.1f)
            {
                // Speed below 0.1 counts as standing still, because the Lerp decay only approaches
                // 0.
                SetAnimationState(AnimationState.Idle, distractionActive, false);
            }
            else
            {
                SetAnimationState(AnimationState.Walk, distractionActive, false);
            }

            // Cooldown 
            if (cooldown < cooldownTime)
                cooldown += Time.deltaTime;

            // Only the frame that pushes cooldown past cooldownTime lands here, for example 4.99 +
            // 0.02 = 5.01 with cooldownTime 5. The ready sound therefore plays once before the
            // clamp. Start sets cooldown exactly equal, so no sound plays at start.
            if (cooldown > cooldownTime)
            {
                audioSource.PlayOneShot(cooldownSound);
                cooldown = cooldownTime;
            }


            // Distraction turning on
            if (distractionActive)
            {
                Debug.Log("Distraction Active");
                // Holding cooldown at 0 for the whole distraction means refilling only begins once
                // the distraction expires.
                cooldown = 0f;
                distractionTimeStart += Time.deltaTime;

                if (distractionTimeStart >= distractionTime)
                {
                    // On expiry the input latch is released so a later press can spawn again, and
                    // the distracted animation variant is mapped back to its base state.
                    Destroy(spawnedDistraction); // Delete distraction after a period
                    distractInputPressed = false;
                    distractionActive = false;
                    distractionTimeStart = 0f;
                    SetAnimationState(spriteAnimator.state, distractionActive, true);
                }

                // stopMoving is released only inside this block, that is, only while a distraction
                // is still active.
                if (stopMovingWhenDistractingTimeStart <= stopMovingWhenDistractingTime)
                {
                    stopMovingWhenDistractingTimeStart += Time.deltaTime;
                }
                else
                {
                    stopMoving = false;
                }
            }
        }

        // Stop the player from moving while touching an enemy
        private void OnTriggerStay2D(Collider2D other)
        {
            // Stay fires every physics step during an overlap, so caughtSound is played again on
            // each step of contact.
            if (other.gameObject.CompareTag("Enemy"))
            {
                gotHit = true;
                audioSource.PlayOneShot(caughtSound);
                SetAnimationState(AnimationState.Stuck, distractionActive, false);

            }
        }

        // Sets animation state and include distracted parameters
        private void SetAnimationState(AnimationState state, bool isDistracted, bool wasDistracted)
        {
            // With isDistracted true and wasDistracted false, it maps a base state to its
            // distracted variant; with the reverse, it maps a variant back. A state with no case,
            // such as NPCChase, leaves the animator unchanged in both branches.
            if (isDistracted && !wasDistracted)
            {
                switch (state)
                {
                    case AnimationState.Idle:
                        spriteAnimator.state = AnimationState.Distract;
                        break;
                    case AnimationState.Walk:
                        spriteAnimator.state = AnimationState.WalkDistract;
                        break;
                    case AnimationState.Stuck:
                        spriteAnimator.state = AnimationState.StuckDistract;
                        break;
                }
            }

            else if (!isDistracted && wasDistracted)
            {
                switch (state)
                {
                    case AnimationState.Distract:
                        spriteAnimator.state = AnimationState.Idle;
                        break;
                    case AnimationState.WalkDistract:
                        spriteAnimator.state = AnimationState.Walk;
                        break;
                    case AnimationState.StuckDistract:
                        spriteAnimator.state = AnimationState.Stuck;
                        break;
                }
            }

            // While distracted, or when mapping back, the state passed in is never applied
            // directly, so the variant set above stays.
            if (!isDistracted && !wasDistracted)
            {
                spriteAnimator.state = state;
            }
        }
    }
}
