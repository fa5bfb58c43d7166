/*
 * Names five ad screen placements, each bound to a fixed integer value.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

namespace VELMENEX.ADS
{
    public enum Place {
        LEFT = 3,
        RIGHT = 5,
        CENTER = 17,
        TOP = 48,
        BOTTOM = 80,
    }
}
