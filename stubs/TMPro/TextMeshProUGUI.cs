// Stand-in for TMPro (the TextMeshPro package): a UI text that prints what it shows whenever that changes.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        [SerializeField] private string _Text = "";
        [SerializeField] private int _MaxVisibleCharacters = 99999;
        private string _Shown;

        public Color color;

        public string text
        {
            get => _Text;
            set
            {
                _Text = value ?? "";
                Changed();
            }
        }

        public int maxVisibleCharacters
        {
            get => _MaxVisibleCharacters;
            set
            {
                _MaxVisibleCharacters = value;
                Changed();
            }
        }

        public void SetText(string sourceText) => text = sourceText;

        public void SetText(string sourceText, bool syncTextInputBox) => text = sourceText;

        private void Changed()
        {
            string shown = _Text.Substring(0, System.Math.Min(System.Math.Max(_MaxVisibleCharacters, 0), _Text.Length));
            if (shown == _Shown)
                return;
            _Shown = shown;
            Engine.Show(this, "\"" + shown + "\"");
        }
    }
}
