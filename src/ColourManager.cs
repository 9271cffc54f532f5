/*
 * Maps a ClothType to its display colour. Awake stores the component in the static instance, so
 * the one awoken last is the one others reach.
 */
using UnityEngine;

public class ColourManager : MonoBehaviour
{
    public static ColourManager instance;

    public Color m_Pink = new Color(1f, 0.55f, 0.75f);
    public Color m_Blue = new Color(0.2f, 0.45f, 1f);
    public Color m_White = Color.white;
    public Color m_Yellow = new Color(1f, 0.9f, 0.2f);
    public Color m_Orange = new Color(1f, 0.55f, 0.1f);
    public Color m_Green = new Color(0.3f, 0.8f, 0.3f);
    public Color m_Purple = new Color(0.6f, 0.3f, 0.85f);

    void Awake()
    {
        instance = this;
    }

    public Color GetClothColorFromEnum(ClothType type)
    {
        switch (type)
        {
            case ClothType.Pink:
                return m_Pink;
            case ClothType.Blue:
                return m_Blue;
            case ClothType.Yellow:
                return m_Yellow;
            case ClothType.Orange:
                return m_Orange;
            case ClothType.Green:
                return m_Green;
            case ClothType.Purple:
                return m_Purple;
            // Any ClothType not named above, including an out-of-range cast value, gets m_White.
            default:
                return m_White;
        }
    }
}
