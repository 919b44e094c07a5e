/*
 * An empty component: it has no fields and does nothing on its own.
 */
using UnityEngine;

public class TerrainInfos : MonoBehaviour
{
}
