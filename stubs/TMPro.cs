// Stand-in for TextMesh Pro (TMPro): a UI text holding its string and colour. Nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}
