/*
 * An FF_ShootsBase with nothing added; the player car targets it as m_missiles.
 */
using UnityEngine;

public class FF_Missiles : FF_ShootsBase
{
}
