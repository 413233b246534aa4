/*
 * A singleton that joins a new PlayerInputManager player whenever an unpaired gamepad is used,
 * then gives each joined player's ControllerInput to the next InputHandler in players.
 * InputHandlers add themselves in Start, and count tracks which of them is next.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.Users;

namespace EvviTro
{
    public class InputAssigner : MonoBehaviour
    {
        // Singleton
        public static InputAssigner Instance;

        [SerializeField] private GameObject controllerPrefab;
        [HideInInspector] public List<InputHandler> players = new List<InputHandler>();
        PlayerInputManager playerInputManager;
        int count;

        private void Awake()
        {
            if (Instance != null && Instance != this)
            {
                // Destroy(this) removes only this component, and the rest of Awake still runs.
                Destroy(this);
            }
            else
            {
                Instance = this;
            }

            players.Clear();
            playerInputManager = GetComponent < PlayerInputManager>();
            // Joined players are spawned from controllerPrefab.
            playerInputManager.playerPrefab = controllerPrefab;
        }

        private void OnEnable()
        {
            InputUser.onUnpairedDeviceUsed += PairDevice;
            // listenForUnpairedDeviceActivity is a counter; raising it turns on the
            // unpaired-device callback, and OnDisable lowers it again.
            InputUser.listenForUnpairedDeviceActivity += 1;
        }

        private void OnDisable()
        {
            InputUser.onUnpairedDeviceUsed -= PairDevice;
            InputUser.listenForUnpairedDeviceActivity -= 1;
        }

        private void PairDevice(InputControl control, InputEventPtr eventPtr)
        {

            // Pair device to player input.
            if (control.device is Gamepad)
            {
                playerInputManager.JoinPlayer(pairWithDevice: control.device);
            }
        }

        private void OnPlayerJoined(PlayerInput player)
        {
            // Register Inputs
            if (players.Count > count)
            {
                players[count].controller = player.gameObject.GetComponent<ControllerInput>();
                count++;
            }

        }
    }
}
