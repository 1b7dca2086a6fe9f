/*
 * Loads the body and eye particle textures for a skin by its id, zero-padded to two digits, and
 * assigns them to the two particle renderers' shared materials.
 */
using UnityEngine;

public class DeathFx : MonoBehaviour {

    public ParticleSystemRenderer m_particleEyes;
    public ParticleSystemRenderer m_particleBody;

    private Texture2D _body;
    private Texture2D _eye;

    private SkinSetting _skin;

    public void SetSkin(SkinSetting p_skin)
    {
        _skin = p_skin;

        _body = Resources.Load<Texture2D>(string.Format("particle_skin_{0:00}", _skin.m_id));
        _eye = Resources.Load<Texture2D>(string.Format("particle_eye_{0:00}", _skin.m_id));

        if (_eye == null) {
            // Only the eye falls back to a generic texture, so a missing body texture is assigned
            // as null.
            _eye = Resources.Load<Texture2D>("particle_eye");
        }

        // Writing to sharedMaterial changes every renderer that uses the same material.
        m_particleBody.sharedMaterial.mainTexture = _body;
        m_particleEyes.sharedMaterial.mainTexture = _eye;
    }
}
