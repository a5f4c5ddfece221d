// Stand-in for TextMesh Pro (TMPro: TMP_Text, TextMeshProUGUI): text components holding their values, no drawing; not the vendor's code.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected float m_fontSize = 36f;

        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }

        // No font here: about half an em per character, one line per '\n'.
        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in m_text.Split('\n')) longest = Math.Max(longest, line.Length);
                return longest * m_fontSize * 0.5f;
            }
        }

        public float preferredHeight { get { return m_text.Split('\n').Length * m_fontSize; } }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
