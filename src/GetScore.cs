/*
 * Declares a MonoBehaviour whose Start and Update are empty, so adding it changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EvviTro
{
    public class GetScore : MonoBehaviour
    {
        void Start()
        {

        }

        void Update()
        {

        }
    }
}
