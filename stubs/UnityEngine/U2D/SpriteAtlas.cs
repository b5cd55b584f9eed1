// Stands in for UnityEngine.U2D.SpriteAtlas: the atlas art is absent, so each sprite asked for is a blank sprite of that name.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
	public class SpriteAtlas : Object
	{
		readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
		public int spriteCount { get { return sprites.Count; } }
		public Sprite GetSprite(string name)
		{
			if (!sprites.TryGetValue(name, out var s)) { sprites[name] = s = (Sprite)Resources.Blank(typeof(Sprite)); s.name = name; }
			return Instantiate(s);
		}
	}
}
