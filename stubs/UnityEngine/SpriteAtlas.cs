// Stand-in for the engine: a sprite atlas is a list of sprite names (JSON asset field m_sprites).
namespace UnityEngine.U2D
{
	public class SpriteAtlas : Object
	{
		public string[] m_sprites = new string[0];

		// Only the listed names give a sprite, as a real atlas holds only its own.
		public Sprite GetSprite(string p_name)
		{
			return System.Array.IndexOf(m_sprites, p_name) >= 0 ? Resources.Load<Sprite>(p_name) : null;
		}
	}
}
