/*
 * An obstacle preset component with no fields and no behaviour.
 */
using UnityEngine;

public class FF_ObstaclePreset : MonoBehaviour
{
}
