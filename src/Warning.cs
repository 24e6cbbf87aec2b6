/*
 * Plays the sheets anim-1 to anim-5 in turn on the _sprite child, placing and scaling the sprite
 * from one row of m_Offset for each, and destroys its object after the fifth sheet's last frame.
 */
using UnityEngine;

public class Warning : MonoBehaviour {
    protected Sprite m_Sprite;
    protected SpriteLibrary m_Lib;

    public int m_AnimIndex;

    // bomb's clip sequence and offsets  xmin   ymin    xscale  yscale
    protected static float[] m_Offset = new float [] { 1.50f, 0.00f, 3.87f, 4.96f,
                                                       0.00f, 0.30f, 5.71f, 3.45f,
                                                       0.00f, 0.00f, 5.93f, 1.02f,
                                                       0.00f, 0.00f, 5.85f, 1.02f,
                                                       0.14f, 0.00f, 7.38f, 2.42f };
    private void Awake() {
        GameObject o = transform.FindChild("_sprite").gameObject;
        m_Sprite = o.GetComponent<Sprite>();
        m_Lib = GetComponent<SpriteLibrary>();
    }
	private void Start () {
        m_AnimIndex = 1;
        UpdateSprite();
	}

    private void Update () {
        if ( m_Sprite.IsLastFrame ) { 
            m_AnimIndex ++;
            // The limit of 5 matches the five rows of m_Offset.
            if ( m_AnimIndex <= 5 ) {
                UpdateSprite();
            } else {
                Destroy ( gameObject );
            }
        }
	}

    private void UpdateSprite() {
        m_Sprite.SpriteSheet = m_Lib.GetSpriteSheet("anim-" + m_AnimIndex);
        // Four values per row: sheet 3 reads entries 8 to 11.
        int i = (m_AnimIndex - 1) * 4;
        float x = m_Offset [ i + 0 ];
        float y = m_Offset [ i + 1 ];
        float xscale = m_Offset [ i + 2 ];
        float yscale = m_Offset [ i + 3 ];
        m_Sprite.transform.localScale = new Vector3 ( xscale, yscale, 1f);
        m_Sprite.transform.localPosition = new Vector3 ( x, y, 0f );
    }
}
