using UnityEngine;

namespace EvviTro
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteAnimator : MonoBehaviour
    {
        [SerializeField] private AnimationSprites sprites;
        public AnimationState state;

        private SpriteRenderer spriteRenderer;
        private int frameOffset;

        // Start is called once before the first execution of Update after the MonoBehaviour is created
        void Start()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
            // Random offset desynchronises animations so that identical objects do not animate in
            // lockstep.
            frameOffset = Random.Range(0, 10);
        }

        // Update is called once per frame
        void Update()
        {
            // Time since level load keeps frame timing shared across all animators, so the offset
            // alone sets their phase.
            float time = Time.timeSinceLevelLoad;
            Sprite sprite = sprites.GetSprite(state, time, frameOffset);

            // Assigns only when the frame changes, avoiding redundant renderer updates.
            if(spriteRenderer.sprite != sprite)
            {
                spriteRenderer.sprite = sprite;
            }
        }

        /// <summary>
        /// Previews the first frame of the chosen state in the editor when fields are edited.
        /// </summary>
        void OnValidate()
        {
            if (!sprites)
                return;

            spriteRenderer = GetComponent<SpriteRenderer>();
            spriteRenderer.sprite = sprites.GetSprite(state, 0, 0);
        }
    }

    public enum AnimationState
    {
        // Base animations
        Idle,
        NPCChase,
        NPCSleep,
        Walk,
        
        // Distractions
        Distract,
        WalkDistract,
        
        // Other animations
        Stuck,
        StuckDistract
    }
}
