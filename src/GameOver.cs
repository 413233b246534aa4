/*
 * A game-over panel on a CanvasGroup, hidden in Start, that subscribes to Manager.OnGameOver. When
 * the event fires it freezes time, shows the score and fades in. Its buttons call ReloadScene or
 * LoadMenu, which restore timeScale before loading.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EvviTro
{
    public class GameOver : MonoBehaviour
    {
        [SerializeField] private float fadeInGameOverScreenSpeed = 0.1f;
        [SerializeField] private TextMeshProUGUI scoreText;
        private CanvasGroup canvasGroup;
        public void ReloadScene()
        {
            Debug.Log("Reloading Scene");
            // timeScale carries over between scene loads, so it is set back to 1 here.
            Time.timeScale = 1.0f;
            Manager.instance.score = 0;
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
        public void LoadMenu()
        {
            Debug.Log("Loading Menu");
            Time.timeScale = 1.0f;
            SceneManager.LoadScene(0);
        }

        private void OnEnable()
        {
            // Reading Manager.instance creates the Manager if none exists yet.
            Manager.instance.OnGameOver += HandleGameOver;
        }

        private void OnDisable()
        {
            Manager.instance.OnGameOver -= HandleGameOver;
        }

        private void Start()
        {
            canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;

        }

        private void HandleGameOver()
        {
            Time.timeScale = 0f;
            scoreText.text = Manager.instance.score.ToString();
            // SetUpdate(true) runs the fade on unscaled time, which it needs because timeScale is
            // 0.
            canvasGroup.DOFade(1.0f, fadeInGameOverScreenSpeed).SetUpdate(true);
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }
    }
}
