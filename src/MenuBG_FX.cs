/*
 * Scrolls each background sprite sideways across its texture at its own speed and offset, wrapping
 * within the texture width.
 */
using UnityEngine;

public class MenuBG_FX : MonoBehaviour 
{
    public SimpleSprite[] m_SpriteArray;
    public float[] m_SpeedArray;
    public float[] m_OffsetArray;

    public Vector2 m_fTextureDimension;
	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
        for (int i = 0; i < m_SpriteArray.Length; i++)
        {
            SimpleSprite sprite = m_SpriteArray[i];
            // Uses real time since startup, so time scale has no effect; offset 10, speed 20 and 3
            // s give 70, wrapped into 0..width. The three arrays are indexed together.
            float fPos = Mathf.Repeat(m_OffsetArray[i] + m_SpeedArray[i] * Time.realtimeSinceStartup, m_fTextureDimension.x);
            sprite.SetLowerLeftPixel(new Vector2(fPos, m_fTextureDimension.y));
            sprite.SetPixelDimensions(m_fTextureDimension);
        }
	}
}
