/*
 * Supplies Move and Distract for one player. It prefers an assigned ControllerInput whenever that
 * controller currently has input, and otherwise reads its own InputActionReferences. It registers
 * itself with InputAssigner in Start so a gamepad can be attached later.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace EvviTro
{


    public class InputHandler : MonoBehaviour
    {
        public Vector2 Move
        {
            get
            {
                // The choice is made on every read, so keyboard and gamepad both work and an
                // active gamepad takes priority.
                if (CheckControllerInput())
                {
                    return controller.Move;
                }
                else
                {
                    return move.action.ReadValue<Vector2>();
                }
            }
        }
        public bool Distract
        {
            get
            {
                if (CheckControllerInput())
                {
                    return controller.Distract;
                }
                else
                {
                    // Only a value of exactly 1 counts as pressed.
                    return distract.action.ReadValue<float>() == 1f;
                }
            }
        }
        [SerializeField] private InputActionReference move;
        [SerializeField] private InputActionReference distract;
        public ControllerInput controller;

        private void OnEnable()
        {
            move.action.Enable();
            distract.action.Enable();
        }
        void Start()
        {
            if (InputAssigner.Instance != null)
            {
                // The order in which handlers run Start decides which one receives which gamepad.
                InputAssigner.Instance.players.Add(this);
            }
        }

        private void OnDisable()
        {
            move.action.Disable();
            distract.action.Disable();
        }

        private bool CheckControllerInput()
        {
            // An idle controller returns false here, which hands control back to the actions.
            return controller != null && (controller.Move != Vector2.zero || controller.Distract);
        }
    }
}
