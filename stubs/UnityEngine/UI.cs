// Stand-in for UnityEngine.UI (Unity's UI package): images, layout and the Button and Toggle that the scenes
// wire their handlers to. There is no layout to compute.
using System;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        [SerializeField] private Sprite _Sprite;

        public Sprite sprite
        {
            get => _Sprite;
            set
            {
                if (_Sprite == value)
                    return;
                _Sprite = value;
                Engine.Show(this, "picture " + (value == null ? "none" : value.name));
            }
        }
    }

    public class LayoutGroup : Behaviour
    {
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }

    public class Button : Behaviour
    {
        public Action onClick;
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
        public Action<bool> onValueChanged;
    }
}
