// Stand-in for TextMesh Pro (TMPro; no drawing): TMP_Text keeps the text and its colour, alpha being the colour's
// alpha as in TMP; TextMeshProUGUI is the UI text, TextMeshPro the text placed in the world.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        [SerializeField] protected string m_text = "";

        public virtual string text { get => m_text; set => m_text = value; }

        /// <summary>The alpha of the text's colour.</summary>
        public float alpha
        {
            get => color.a;
            set { var c = color; c.a = value; color = c; }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
