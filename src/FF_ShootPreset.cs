/*
 * A shoot preset component that declares no members.
 */
using UnityEngine;

public class FF_ShootPreset : MonoBehaviour
{
}
