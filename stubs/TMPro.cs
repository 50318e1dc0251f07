// Stand-in for TextMeshPro (TMPro): the validator base the samples extend, a text and a dropdown that hold their values.
using UnityEngine;

namespace TMPro
{
    public abstract class TMP_InputValidator : ScriptableObject
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }

    public class TextMeshProUGUI : MonoBehaviour { public string text = ""; }

    public class TMP_Dropdown : MonoBehaviour { public int value; }
}
