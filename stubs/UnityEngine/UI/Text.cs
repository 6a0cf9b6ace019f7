// Stand-in for the Unity engine: UnityEngine.UI.Text holds its text and settings; sizes and line counts are estimated from the text (no glyphs are laid out).
using System;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum HorizontalWrapMode
    {
        Wrap = 0,
        Overflow = 1
    }

    /// <summary>Answers from its Text at the time it is read (no real layout).</summary>
    public class TextGenerator
    {
        private readonly UI.Text _text;

        public TextGenerator() { }

        internal TextGenerator(UI.Text text) { _text = text; }

        /// <summary>At least 1: each explicit line, wrapped to the rect's width when wrapping is on.</summary>
        public int lineCount
        {
            get
            {
                if (_text == null) return 1;
                float width = _text.rectTransform != null ? _text.rectTransform.rect.width : 0f;
                float charWidth = Math.Max(1f, _text.fontSize * UI.Text.CharWidthFactor);
                int count = 0;
                foreach (string line in _text.visibleText.Split('\n'))
                {
                    if (_text.horizontalOverflow == HorizontalWrapMode.Wrap && width > 0f && line.Length > 0)
                        count += Math.Max(1, (int)Math.Ceiling(line.Length * charWidth / width));
                    else
                        count += 1;
                }
                return Math.Max(1, count);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        // Width of an average glyph and height of a line, as parts of the font size.
        internal const float CharWidthFactor = 0.55f;

        private static readonly Regex s_RichTextTag = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);

        [SerializeField] protected string m_Text = "";
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private bool m_RichText = true;
        [SerializeField] private HorizontalWrapMode m_HorizontalOverflow;

        private TextGenerator _generator;

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        public HorizontalWrapMode horizontalOverflow { get => m_HorizontalOverflow; set => m_HorizontalOverflow = value; }

        /// <summary>The text as shown: rich-text tags removed when rich text is on.</summary>
        internal string visibleText => m_RichText ? s_RichTextTag.Replace(m_Text ?? "", "") : m_Text ?? "";

        /// <summary>Counts lines from the text, the rect's width (when wrapping) and the font size.</summary>
        public TextGenerator cachedTextGenerator => _generator ?? (_generator = new TextGenerator(this));
    }
}
