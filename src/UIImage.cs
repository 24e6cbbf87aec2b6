/*
 * Draws a sub-rectangle of a texture at the item's computed rect. on_gui fills in the source rect
 * if it was never set, turns it into normalised UV coordinates, recomputes the screen rect and
 * pushes both to the item's cached quad, while on_draw draws the same image in immediate mode.
 */
using System.Security.Cryptography;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Menus/Image")]
public class UIImage : UIBaseItem
{
    public Texture m_image;
    public Rect m_imageRect;
    protected Rect m_texture_rect;

    public Rect ScreenRect { get { return m_rect; } }
    public Rect UVRect { get { return m_texture_rect; } }

    /// <summary>
    /// Changing the image marks content dirty on this item only, but coordinates dirty on the whole
    /// subtree. It also tells any cached patch that the content changed.
    /// </summary>
    public Texture Image
    {
        get { return m_image; }

        set
        {
            SetDirtyContent(false);
            SetDirtyCoord(true);
            m_image = value;
            if (m_patch != null)
                m_patch.change_content();
        }
    }
    //-----------
    public override Vector2 LocalSize
    {
        // Size in pixels comes from the source rect, so an unset rect gives 0x0 until the first
        // on_gui.
        get { return new Vector2(m_imageRect.width, m_imageRect.height); }
    }

    //-----------
    protected override void on_gui()
    {
        //lazy initing image rect
        if (m_imageRect.x == 0 && m_imageRect.y == 0 && m_imageRect.width == 0 && m_imageRect.height == 0 && m_image != null)
        {
            // An all-zero source rect means the whole texture.
            m_imageRect = new Rect(
                0, 0,
                m_image.width, m_image.height);
        }

        if (m_image != null)
        {
            // Pixel rect divided by the texture size. Example: a 256x128 texture with rect (64, 0,
            // 64, 64) gives UV (0.25, 0, 0.25, 0.5).
            m_texture_rect = new Rect(
                m_imageRect.x / m_image.width,
                m_imageRect.y / m_image.height,
                m_imageRect.width / m_image.width,
                m_imageRect.height / m_image.height);
        }

        compute_coordinates();

        if (m_patch != null)
        {
            m_patch.change_coord(m_rect);
            m_patch.change_uv(m_texture_rect);
        }

        DirtyContent = false;
        DirtyCoord = false;
    }

    //-----------
    protected override void on_draw()
    {
        if (m_image == null)
            return;

        GUI.DrawTextureWithTexCoords(m_rect, m_image, m_texture_rect);
    }
}
