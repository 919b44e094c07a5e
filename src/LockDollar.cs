/*
 * Groups inspector references to a dollar button, lock sprite and label.
 */
using UnityEngine;

public class LockDollar : MonoBehaviour 
{
    public UIButton m_Dollar;
    public PackedSprite m_Lock;
    public SpriteText m_spTextDollar;
}
