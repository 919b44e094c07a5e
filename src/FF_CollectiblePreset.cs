/*
 * An empty preset component with no fields or methods.
 */
using UnityEngine;

public class FF_CollectiblePreset : MonoBehaviour
{
}
