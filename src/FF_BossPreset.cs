/*
 * A preset component that holds no fields or logic.
 */
using UnityEngine;

public class FF_BossPreset : MonoBehaviour
{
}
