/*
 * A RuntimeInitializeOnLoadMethod hook requests 1920x1080 fullscreen at startup, with no scene
 * object needed.
 */
using UnityEngine;

namespace EvviTro
{
    public class ForceScreenResolution
    {
        [RuntimeInitializeOnLoadMethod]
        private static void Init()
        {
            Screen.SetResolution(1920, 1080, true);
        }
    }
}
