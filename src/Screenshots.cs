/*
 * When F2 is pressed, saves a screenshot at one, two or four times the screen resolution, chosen
 * by Shift or Alt, into a Screenshots folder in the parent of Application.dataPath.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;

namespace EvviTro
{
    public class Screenshots : MonoBehaviour
    {
        void Update()
        {
            if (Keyboard.current[Key.F2].wasPressedThisFrame)
            {
                int scale = 1;

                // Shift is checked first, so Shift plus Alt gives scale 2.
                if (Keyboard.current.shiftKey.isPressed)
                    scale = 2;
                else if (Keyboard.current.altKey.isPressed)
                    scale = 4;

                CaptureScreenshot(scale);
            }
        }

        public static void CaptureScreenshot(int scale = 1)
        {
            DateTime date = DateTime.Now;
            // The date and time parts are not zero-padded and the name is only precise to the
            // second, so two captures in the same second get the same name.
            string screenshotName = $"Screenshot_{date.Year}-{date.Month}-{date.Day}" +
                $"_{date.Hour}.{date.Minute}.{date.Second}.png";    // Defines file name, by its creation date
            string path = Path.Combine(Application.dataPath, "..", "Screenshots", screenshotName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));    // Make sure directory exists
            ScreenCapture.CaptureScreenshot(path, scale);    // Takes screenshot and produces file
        }
    }
}
