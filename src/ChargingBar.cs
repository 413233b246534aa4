/*
 * Shows a PlayerMovement's cooldown as an Image fill fraction each frame, and does nothing until
 * playerMovement is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EvviTro
{
    public class ChargingBar : MonoBehaviour
    {
        public PlayerMovement playerMovement;
        public Image chargingBar;

        // Update is called once per frame
        private void Update()
        {
            if(playerMovement == null)
            {
                return;
            }
            // Cooldown 1.5 of a cooldownTime of 3 gives a fill of 0.5; values above cooldownTime
            // leave the last fill in place.
            if(playerMovement.cooldown <= playerMovement.cooldownTime)
            {
                chargingBar.fillAmount = playerMovement.cooldown / playerMovement.cooldownTime;
            }
        }
    }
}
