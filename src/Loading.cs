using UnityEngine;

/// <summary>
/// The loading screen, made once at boot and kept across scenes.
/// </summary>
public class Loading : MonoBehaviour
{
}
