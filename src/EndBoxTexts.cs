using UnityEngine;

/// <summary>
/// An end of race panel of the HUD.
/// </summary>
public class EndBoxTexts : MonoBehaviour
{
}
