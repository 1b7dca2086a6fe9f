/*
 * Replaces this object's sprite with the sprite named m_key in the selected environment's atlas,
 * and destroys the object when that atlas has no such sprite.
 */
using UnityEngine;
using UnityEngine.U2D;

public class EnvironmentDisplay : MonoBehaviour
{
    public SpriteRenderer m_spriteRenderer;
    public string m_key;

    private void Awake()
    {
        SpriteAtlas l_atlas = EnvironmentController.SelectedEnvironmentData.m_atlas;

        // With no renderer or no atlas, the object is left untouched.
        if (m_spriteRenderer != null && l_atlas != null)
        {
            Sprite l_sprite = l_atlas.GetSprite(m_key);
            if (l_sprite != null)
            {
                m_spriteRenderer.sprite = l_sprite;
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
