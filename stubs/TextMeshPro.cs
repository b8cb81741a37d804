// Stand-in for TextMesh Pro (TMPro): a label that holds its text and colour; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}
