/*
 * Plays a one-shot sprite sequence each time the object is enabled and clears the sprite at the
 * end; owner and attractEffect are public slots for other code to use.
 */
using System.Collections;
using UnityEngine;

namespace EvviTro
{
    public class Distraction : MonoBehaviour
    {

        [SerializeField] private SpriteRenderer animRenderer;
        [SerializeField] private float frameRate;
        [SerializeField] private Sprite[] animation;
        [SerializeField] public GameObject attractEffect;
        [System.NonSerialized] public GameObject owner;
        Coroutine anim;

        private void OnEnable()
        {
            // Re-enabling restarts the sequence from the first frame; the handle is kept so
            // OnDisable can stop it.
            anim = StartCoroutine(Animate(animation));
        }
        private void OnDisable()
        {
            if (anim != null)
            {
                StopCoroutine(anim);
            }
        }

        IEnumerator Animate(Sprite[] sprites)
        {
            // The sequence runs once without looping and lasts sprites.Length times frameRate, so
            // 4 frames at 0.1 take 0.4 seconds.
            for (int i = 0; i < sprites.Length; i++)
            {
                animRenderer.sprite = sprites[i];
                yield return new WaitForSeconds(frameRate);
            }
            // The renderer is left blank after the last frame.
            animRenderer.sprite = null;
        }
    }
}
