// Stand-in for KinoGlitch (Kino): the effect holds what is set on it; nothing is rendered.
using UnityEngine;

namespace Kino
{
    public class DigitalGlitch : MonoBehaviour
    {
        public float intensity { get; set; }
        /// <summary>True once FREEZEIT (the game's own addition to the effect) has been called.</summary>
        public bool Frozen { get; private set; }

        public void FREEZEIT() { Frozen = true; }
    }
}
