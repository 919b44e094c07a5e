/*
 * An empty difficulty preset component with no members.
 */
using UnityEngine;

public class FF_DifficultyPreset : MonoBehaviour
{
}
