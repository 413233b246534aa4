/*
 * A ScriptableObject asset holding one sprite array per AnimationState and a shared frame
 * duration; GetSprite turns elapsed time into a looping frame of the array for the requested
 * state.
 */
using UnityEngine;

namespace EvviTro
{
    [CreateAssetMenu(fileName = "AnimationSprites", menuName = "Animation Sprites")]
    public class AnimationSprites : ScriptableObject
    {

        /// <summary>
        /// Seconds per frame; Min keeps the divisor in GetSprite positive.
        /// </summary>
        [SerializeField, Min(0.01f)] private float frameRate = 0.25f;

        [SerializeField] private Sprite[] idleSprites;

        [Header("NPC Specific Sprites")]
        [SerializeField] private Sprite[] chaseSprites;
        [SerializeField] private Sprite[] sleepSprites;

        [Header("Player Specific Sprites")]
        [SerializeField] private Sprite[] walkSprites;
        [SerializeField] private Sprite[] distractSprites;
        [SerializeField] private Sprite[] distractWalkSprites;
        [SerializeField] private Sprite[] stuckSprites;
        [SerializeField] private Sprite[] distractStuckSprites;

        public Sprite GetSprite(AnimationState state, float time, int frameOffset)
        {

            // For example, time 1.1 at frameRate 0.25 gives 4, and an offset of 2 makes 6; with 4
            // sprites, 6 % 4 picks frame 2.
            int index = (int)(time / frameRate) + frameOffset;

            Sprite[] sprites = state switch
            {
                AnimationState.Idle => idleSprites,
                AnimationState.NPCChase => chaseSprites,
                AnimationState.NPCSleep => sleepSprites,
                AnimationState.Walk => walkSprites,
                AnimationState.Distract => distractSprites,
                AnimationState.WalkDistract => distractWalkSprites,
                AnimationState.Stuck => stuckSprites,
                AnimationState.StuckDistract => distractStuckSprites,
                _ => null
            };

            // Unlisted states and unassigned or empty arrays return null, which callers must
            // handle.
            if (sprites == null || sprites.Length == 0)
            {
                return null;
            }

            // The modulo makes the animation loop; time and frameOffset should be non-negative,
            // because C# % keeps the sign of a negative index.
            return sprites[index % sprites.Length];

        }

    }

}
