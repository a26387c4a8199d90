// Stand-in for Unity's UI Image: the fill that src/ reads and sets, clamped to 0..1.
using System;

namespace UnityEngine.UI;

public class Image : Behaviour
{
    float fill = 1;
    public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0f, 1f); }
}
