// Stands in for the PigeonCoopToolkit trail plug-in's SmoothTrail: the Emit switch, no drawing.
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    public class SmoothTrail : MonoBehaviour
    {
        public bool Emit = true;
    }
}
