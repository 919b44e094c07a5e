using UnityEngine;

/// <summary>
/// End of race panel: holds the "EndBoxPanel" box and the rewards box that replaces it.
/// </summary>
public class EndBoxTexts : MonoBehaviour
{
}
