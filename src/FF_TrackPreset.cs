/*
 * A track preset component that declares no members.
 */
using UnityEngine;

public class FF_TrackPreset : MonoBehaviour
{
}
