/*
 * Button handlers for the main menu. StartGame zeros the score and loads build index 1. The
 * credits and controls panels are CanvasGroups shown or hidden by setting alpha, interactable and
 * blocksRaycasts together, and GoBack hides both.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EvviTro
{
    public class MainMenu : MonoBehaviour
    {
        [SerializeField] private CanvasGroup creditsScreen;
        [SerializeField] private CanvasGroup controlsScreen;
        // Start is called before the first frame update
        void Start()
        {
            // Both panels start hidden and click-through so only the menu receives input.
            creditsScreen.alpha = 0;
            creditsScreen.interactable = false;
            creditsScreen.blocksRaycasts = false;
            controlsScreen.alpha = 0;
            controlsScreen.interactable = false;
            controlsScreen.blocksRaycasts = false;
        }

        public void StartGame()
        {
            // Manager outlives scene loads, so the previous run's score is cleared here.
            Manager.instance.score = 0;
            SceneManager.LoadScene(1);
        }
        public void ShowCredits()
        {
            // Setting blocksRaycasts lets the shown panel catch clicks aimed at the menu
            // underneath.
            creditsScreen.alpha = 1;
            creditsScreen.interactable = true;
            creditsScreen.blocksRaycasts = true;
        }
        public void ShowControls()
        {
            controlsScreen.alpha = 1;
            controlsScreen.interactable = true;
            controlsScreen.blocksRaycasts = true;
        }
        public void QuitGame()
        {
            // Application.Quit has no effect inside the editor.
            Application.Quit();
        }

        public void GoBack()
        {
            creditsScreen.alpha = 0;
            creditsScreen.interactable = false;
            creditsScreen.blocksRaycasts = false;
            controlsScreen.alpha = 0;
            controlsScreen.interactable = false;
            controlsScreen.blocksRaycasts = false;
        }
    }
}
