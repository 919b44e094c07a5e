// Stands in for the EZ GUI screen placement component: the object's transform holds its place on screen.
using UnityEngine;

public class EZScreenPlacement : MonoBehaviour
{
}
