// Stand-in for the engine's asset types the scripts hold: TextAsset, Sprite, AudioClip, Font (with CharacterInfo), Material.
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// TextAsset decodes its bytes as UTF-8 only on the first read of text.
	/// </summary>
	public class TextAsset : Object
	{
		private readonly byte[] _bytes;
		private string _text;

		public TextAsset() : this("") {}

		public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text); }

		internal TextAsset(byte[] bytes) { _bytes = bytes; }

		// UTF-8, a byte order mark dropped.
		public string text
		{
			get
			{
				if (_text == null)
				{
					using (var reader = new StreamReader(new MemoryStream(_bytes), Encoding.UTF8, true)) _text = reader.ReadToEnd();
				}
				return _text;
			}
		}

		public byte[] bytes { get { return _bytes; } }

		public override string ToString() { return text; }
	}

	public sealed class Sprite : Object
	{
		internal Sprite() {}
	}

	public sealed class AudioClip : Object
	{
		internal AudioClip() {}

		/// <summary>
		/// Always 0 here, where Unity gives the clip's duration in seconds.
		/// </summary>
		public float length { get { return 0f; } }
	}

	public class Material : Object
	{
		internal Material() {}
	}

	// A dynamic font without glyph data: GetCharacterInfo finds no character.
	public sealed class Font : Object
	{
		public bool dynamic { get { return true; } }
		public int fontSize { get { return 16; } }
		public int lineHeight { get { return 16; } }
		public int ascent { get { return 16; } }

		public bool GetCharacterInfo(char ch, out CharacterInfo info)
		{
			info = default(CharacterInfo);
			return false;
		}
	}

	public struct CharacterInfo
	{
		public int advance { get; set; }
		public int bearing { get; set; }
		public int minX { get; set; }
		public int maxX { get; set; }
		public int minY { get; set; }
		public int maxY { get; set; }
		public Vector2 uvBottomLeft { get; set; }
		public Vector2 uvBottomRight { get; set; }
		public Vector2 uvTopLeft { get; set; }
		public Vector2 uvTopRight { get; set; }
	}
}
