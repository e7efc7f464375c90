// Stand-in for UnityEngine.UI.Text: holds the text and font settings; nothing is laid out or drawn.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		[SerializeField] private Font m_Font;
		[SerializeField] private int m_FontSize = 14;
		[SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;
		[SerializeField] private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
		[SerializeField] private VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
		[SerializeField] private float m_LineSpacing = 1f;
		[SerializeField] private bool m_BestFit;
		[SerializeField] private int m_MinSize = 10;
		[SerializeField] private int m_MaxSize = 40;
		[SerializeField] protected string m_Text = string.Empty;

		protected bool m_DisableFontTextureRebuiltCallback = false;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public Font font { get { return m_Font; } set { m_Font = value; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
		public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; } }
		public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { m_VerticalOverflow = value; } }
		public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
		public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; } }
		public int resizeTextMinSize { get { return m_MinSize; } set { m_MinSize = value; } }
		public int resizeTextMaxSize { get { return m_MaxSize; } set { m_MaxSize = value; } }

		// Rough size of the unwrapped text: one em per character, one line height per line.
		public virtual float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (var line in m_Text.Split('\n')) longest = Mathf.Max(longest, line.Length);
				return longest * fontSize;
			}
		}
		public virtual float preferredHeight
		{
			// Unity measures the text with the font; here "a\nb" at size 14 with spacing 1 gives 2
			// * 14 * 1 = 28.
			get { return m_Text.Split('\n').Length * fontSize * lineSpacing; }
		}

		public TextGenerationSettings GetGenerationSettings(Vector2 extents)
		{
			// Fills only extents, pivot, line spacing and vertical overflow; Unity's also sets
			// font, size, color, anchor and the rest.
			var settings = new TextGenerationSettings();
			settings.generationExtents = extents;
			settings.pivot = rectTransform.pivot;
			settings.lineSpacing = lineSpacing;
			settings.verticalOverflow = verticalOverflow;
			return settings;
		}
	}
}
