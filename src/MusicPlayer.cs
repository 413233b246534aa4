using UnityEngine;
using DG.Tweening;

namespace EvviTro
{
    /// <summary>
    /// Manages the overworld music states (normal and amalgamation)
    /// and transitions between them, with fading and stingers.
    /// </summary>
    public class MusicPlayer : MonoBehaviour
    {
        /// <summary>Possible music states.</summary>
        public enum MusicState
        {
            /// <summary>
            /// None is the value lastState starts at, so the first transition plays no stinger;
            /// GetLayer maps it to no layer.
            /// </summary>
            None,
            Normal,
            Amalgamation
        }

        // === Serialized Fields ===

        [SerializeField] private MusicState currentState = MusicState.Normal;
        [SerializeField] private AudioSource normalMusic;
        [SerializeField] private AudioSource amalgamationMusic;
        [SerializeField] private AudioSource normalStinger;
        [SerializeField] private AudioSource amalgamationStinger;
        [SerializeField] private float fadeDuration = 0.2f;

        // === Private Fields ===

        private MusicState lastState;

        // === Unity Methods ===

        /// <summary>
        /// Checks for music state changes every frame.
        /// </summary>
        private void Update()
        {
            // Check for state change
            if (currentState != lastState)
            {
                // Runs once per change because OnStateChanged copies currentState into lastState;
                // on the first frame this starts the Normal layer.
                OnStateChanged();
            }
        }

        /// <summary>
        /// Called when the MusicPlayer component is enabled.
        /// </summary>
        private void OnEnable()
        {
            // Each event sets currentState and runs the transition at once.
            AmalgamationMovement.OnAmalgamationDissappeared += HandleAmalgamationDissappeared;
            CaptureZone.OnAmalgamationTriggered += HandleAmalgamationTriggered;
        }

        /// <summary>
        /// Called when the MusicPlayer component is disabled.
        /// </summary>
        private void OnDisable()
        {
            AmalgamationMovement.OnAmalgamationDissappeared -= HandleAmalgamationDissappeared;
            CaptureZone.OnAmalgamationTriggered -= HandleAmalgamationTriggered;
        }

        // === Private Methods ===

        private void HandleAmalgamationDissappeared(GameObject amalgamation)
        {
            currentState = MusicState.Normal;
            OnStateChanged();
        }

        private void HandleAmalgamationTriggered(GameObject[] players, Vector2 position)
        {
            currentState = MusicState.Amalgamation;
            OnStateChanged();
        }

        /// <summary>
        /// Handles music transition between layers and stingers.
        /// </summary>    
        private void OnStateChanged()
        {
            AudioSource oldLayer = GetLayer(lastState);
            AudioSource newLayer = GetLayer(currentState);

            // Fade out old layer
            if (oldLayer)
            {
                // SetUpdate(true) makes the fade ignore Time.timeScale, so music still crossfades
                // while the game is paused.
                oldLayer.DOFade(0, fadeDuration).SetUpdate(true);
            }

            // Fade in new layer
            if (newLayer)
            {
                // Fades only the volume; neither layer is started or stopped here, so both sources
                // are expected to be playing already.
                newLayer.DOFade(1, fadeDuration).SetUpdate(true);
            }

            // Play stinger (unless transitioning from default state)
            if (lastState != MusicState.None)
            {
                // Plays the stinger for the state being entered, not the one being left.
                if (currentState == MusicState.Normal)
                {
                    normalStinger.Play();
                }
                else if (currentState == MusicState.Amalgamation)
                {
                    amalgamationStinger.Play();
                }
            }

            // Update state tracker
            lastState = currentState;
        }

        /// <summary>
        /// Returns the corresponding audio source for a given music state.
        /// </summary>
        /// <param name="state">The music state being queried.</param>
        /// <returns>The AudioSource assigned to that state.</returns>
        private AudioSource GetLayer(MusicState state)
        {
            // Any state without a layer, such as None, yields null, which the callers skip.
            switch (state)
            {
                case MusicState.Normal: return normalMusic;
                case MusicState.Amalgamation: return amalgamationMusic;
                default: return null;
            }
        }
    }
}
