/*
 * Merges two player objects into one body, then splits them back after a timer. CaptureZone's
 * event calls InitializeAmalgamation, which caches each player's components, hides and disables
 * the players, and shows this object. FixedUpdate averages both players' move input into one
 * velocity and carries the hidden players along. Update counts the merged lifetime and drives a
 * stretch shader when the two inputs point apart; when time runs out it calls ResetState to
 * restore the players. While merged, touching an Enemy-tagged collider destroys that enemy and
 * adds score, and CaptureZone can extend the lifetime through ResetTimer.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace EvviTro
{
    public class AmalgamationMovement : MonoBehaviour
    {

        [Header("Movement Settings")]
        [SerializeField] private float maxSpeed = 5f;
        /// <summary>
        /// Both are multiplied by fixedDeltaTime to form the Lerp fraction, so larger values close
        /// the speed gap faster; 2 at a 0.02 step closes 4% of the gap per physics step.
        /// </summary>
        [SerializeField, Range(0.5f, 5f)] private float acceleration = 0.1f;
        [SerializeField, Range(0.5f, 5f)] private float deceleration = 0.1f;
        [Header("Timer Settings")]
        [SerializeField] private float timerDuration = 10f;
        /// <summary>
        /// Seconds spent merged; it splits the body when it reaches timerDuration, and ResetTimer
        /// or expiry sets it back to 0.
        /// </summary>
        private float timer;

        [Header("Sounds")]
        [SerializeField] private AudioClip spawn;
        [SerializeField] private AudioClip dissappear;
        [SerializeField] private AudioClip stretch;
        [SerializeField] private AudioClip eat;

        [Header("Score Popup")]
        [SerializeField] private GameObject scorePopup;
        [SerializeField] private GameObject deathEffect;

        private float speed;
        private Vector2 direction;

        /// <summary>
        /// Static event raised with this GameObject when the merged lifetime runs out.
        /// </summary>
        public static event Action<GameObject> OnAmalgamationDissappeared;

        // Players
        private GameObject[] players = new GameObject[2];
        /// <summary>
        /// These caches use the same order as players, and Update and FixedUpdate read entries 0
        /// and 1 directly, so exactly two players are expected.
        /// </summary>
        private PlayerMovement[] playerMovements = new PlayerMovement[2];
        private InputHandler[] playerInputs = new InputHandler[2];
        private SpriteRenderer[] spriteRenderers = new SpriteRenderer[2];
        private Collider2D[] colliders = new Collider2D[2];


        private Collider2D col;
        private Rigidbody2D rb;
        private SpriteRenderer spriteRenderer;
        private AudioSource audioSource;
        private SpriteAnimator spriteAnimator;
        private Material stretchMaterial;
        private bool isMoving;
        private bool isStretching;

        private void Awake()
        {
            col = GetComponent<Collider2D>();
            rb = GetComponent<Rigidbody2D>();
            spriteRenderer = GetComponent<SpriteRenderer>();
            audioSource = GetComponent<AudioSource>();
            spriteAnimator = GetComponent<SpriteAnimator>();

            // Reading renderer.material gives this renderer its own material instance, so the
            // _Strength and _Direction writes affect only this sprite.
            stretchMaterial = spriteRenderer.material;
            stretchMaterial.SetFloat("_Strength", 0f);

            // The body stays hidden and non-colliding until InitializeAmalgamation turns both of
            // these on.
            col.enabled = false;
            spriteRenderer.enabled = false;
        }

        private void OnEnable()
        {
            CaptureZone.OnAmalgamationTriggered += InitializeAmalgamation;
        }

        private void OnDisable()
        {
            CaptureZone.OnAmalgamationTriggered -= InitializeAmalgamation;
            // Assigning null removes every subscriber to the static event, including those
            // registered by other objects.
            OnAmalgamationDissappeared = null;
        }

        private void Update()
        {
            // isMoving is true only between InitializeAmalgamation and ResetState.
            if (isMoving)
            {

                timer += Time.deltaTime;
                if (timer >= timerDuration)
                {
                    OnAmalgamationDissappeared?.Invoke(gameObject);
                    if(deathEffect)
                    {
                        Instantiate(deathEffect, transform.position, Quaternion.identity);
                    }
                    // ResetState clears isMoving, but the rest of this Update still runs this
                    // frame using the cached inputs.
                    ResetState();
                    audioSource.PlayOneShot(dissappear);
                    timer = 0f;
                }

                // Normalized zero input stays zero, so an idle stick gives a dot of 0 and never
                // stretches.
                float angleBetween = Vector2.Dot(playerInputs[0].Move.normalized, playerInputs[1].Move.normalized);

                // For unit vectors the dot is 1 when they point the same way and -1 when opposite;
                // below -0.8 means the sticks are more than about 143 degrees apart.
                if(Vector2.Dot(playerInputs[0].Move.normalized, playerInputs[1].Move.normalized) < -0.8f)
                {
                    if(!isStretching)
                    {
                        // The flag makes the stretch sound play once per stretch instead of every
                        // frame.
                        isStretching = true;
                        audioSource.PlayOneShot(stretch);
                    }
                    stretchMaterial.SetVector("_Direction", playerInputs[0].Move.normalized);
                    // The target strength is the negated dot, clamped to 0..1, times 0.3; a dot of
                    // -1 targets 0.3 and a dot of -0.9 targets 0.27, eased toward at deltaTime*5.
                    stretchMaterial.SetFloat("_Strength", Mathf.Lerp(stretchMaterial.GetFloat("_Strength"), Mathf.Clamp01(angleBetween * -1) * 0.3f, Time.deltaTime * 5f));
                    spriteAnimator.state = AnimationState.Stuck;
                }
                else
                {
                    isStretching = false;
                    stretchMaterial.SetFloat("_Strength", 0f);
                    spriteAnimator.state = AnimationState.Idle;
                }
            }
        }

        private void FixedUpdate()
        {
            if(isMoving)
            {

                // Averaging means (1,0) and (0,1) give (0.5,0.5), a magnitude of about 0.71, which
                // is at least 0.55 and so accelerates; opposite inputs cancel to zero and
                // decelerate.
                direction = (playerInputs[0].Move + playerInputs[1].Move) / 2;

                if (direction.magnitude >= 0.55f)
                {
                    if (speed <= maxSpeed)
                    {
                        // Lerp approaches maxSpeed without ever landing on it exactly; the check
                        // below caps any overshoot.
                        speed = Mathf.Lerp(speed, maxSpeed, acceleration * Time.fixedDeltaTime);
                    }
                    if (speed > maxSpeed)
                    {
                        speed = maxSpeed;
                    }
                }
                else
                {
                    if (speed >= 0)
                    {
                        // This eases speed toward 0 at the deceleration rate while input is weak.
                        speed = Mathf.Lerp(speed, 0, deceleration * Time.fixedDeltaTime);
                    }
                    if (speed < 0)
                    {
                        speed = 0;
                    }
                }

                // Apply movement
                rb.MovePosition(rb.position + direction * speed * Time.fixedDeltaTime);

                //Apply the amalgamation position to the players
                foreach (GameObject player in players)
                {
                    // The hidden players follow the body, so they reappear where it is when
                    // ResetState re-enables them.
                    player.transform.position = transform.position;
                }


            }

        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Eating only counts while merged; outside that time the collider is disabled as well.
            if (collision.gameObject.CompareTag("Enemy") && isMoving)
            {
                GameObject enemy = collision.gameObject;
                // The enemy's score is multiplied by 100, the same factor Enemy uses when it is
                // captured.
                int score = enemy.GetComponent<Enemy>().GetScore() * 100;
                Manager.instance.score += score;
                GameObject popup = Instantiate(scorePopup, transform.position, Quaternion.identity);
                popup.GetComponentInChildren<TMPro.TMP_Text>().text = "+" + score.ToString();
                Destroy(enemy);
                audioSource.PlayOneShot(eat);
            }
        }

        /// <summary>
        /// Handles CaptureZone's event. The passed array replaces this.players, and because the
        /// caches have length 2, an array with more than two players would index past them.
        /// </summary>
        private void InitializeAmalgamation(GameObject[] players, Vector2 position)
        {

            transform.position = position;

            this.players = players;
            for (int i = 0; i < this.players.Length; i++)
            {
                playerMovements[i] = this.players[i].GetComponent<PlayerMovement>();
                playerInputs[i] = this.players[i].GetComponent<InputHandler>();
                spriteRenderers[i] = this.players[i].GetComponent<SpriteRenderer>();
                colliders[i] = this.players[i].GetComponent<Collider2D>();

                playerMovements[i].enabled = false;
                spriteRenderers[i].enabled = false;
                colliders[i].enabled = false;
            }

            col.enabled = true;
            spriteRenderer.enabled = true;
            isMoving = true;

            // The body grows from zero to 0.7 scale over one second, with OutBack overshooting
            // slightly before it settles.
            transform.localScale = Vector3.zero;
            transform.DOScale(0.7f, 1f).SetEase(Ease.OutBack);

            audioSource.PlayOneShot(spawn);

            spriteAnimator.state = AnimationState.Idle;
        }

        /// <summary>
        /// This undoes InitializeAmalgamation: it re-enables each player's movement, sprite and
        /// collider, then hides this body and stops movement.
        /// </summary>
        private void ResetState()
        {
            for (int i = 0; i < players.Length; i++)
            {
                playerMovements[i].enabled = true;
                spriteRenderers[i].enabled = true;
                colliders[i].enabled = true;

                // Apply a slight seperation
                
                players[i].transform.position = transform.position + new Vector3(-1f * i * 0.5f, 0f, 0f);
                
            }

            col.enabled = false;
            spriteRenderer.enabled = false;
            isMoving = false;
        }

        /// <summary>
        /// CaptureZone calls this when the body is fed above the threshold, which restarts the full
        /// timerDuration.
        /// </summary>
        public void ResetTimer()
        {
            timer = 0f;
        }
    }
}
