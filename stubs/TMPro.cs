// Stand-in for TextMeshPro (namespace TMPro): text components that hold their text and colour,
// and an input field whose text the host's typing sets.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TMP_InputField : MonoBehaviour
    {
        public string text = "";

        /// <summary>
        /// Gives the field the keyboard; the host types into a field by its name, so there is no
        /// focus to move.
        /// </summary>
        public void ActivateInputField()
        {
        }
    }
}
