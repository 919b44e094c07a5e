/*
 * A component that declares nothing and so only marks its object.
 */
using UnityEngine;

public class FF_ExplosionManager : MonoBehaviour
{
}
