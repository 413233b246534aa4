/*
 * Stores the latest callback contexts from input events and reads values from them on demand;
 * InputHandler reads Move and Distract when this controller is assigned.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace EvviTro
{
    public class ControllerInput : MonoBehaviour
    {

        [SerializeField] private InputAction.CallbackContext move;
        [SerializeField] private InputAction.CallbackContext distract;

        public Vector2 Move
        {
            get {return move.ReadValue<Vector2>(); }
        }
        public bool Distract {
            // Only a value of exactly 1 counts as pressed, so partial analog presses read as
            // false.
            get { return distract.ReadValue<float>() == 1f; }
        }
        public void OnMove(InputAction.CallbackContext context)
        {
            move = context;
        }

        public void OnDistract(InputAction.CallbackContext context)
        {
            distract = context;
        }
    }
}
