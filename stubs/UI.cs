// Stand-in for Unity's UI (UnityEngine.UI) and TextMeshPro (TMPro): the graphics, fields and
// layout that src/ sets, holding their values for the start to show.
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize;
        public Vector2 spacing;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
    }

    public class TMP_InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class TMP_Dropdown : MonoBehaviour
    {
        public class DropdownEvent : UnityEvent<int>
        {
        }

        int current;
        public DropdownEvent onValueChanged = new DropdownEvent();

        /// <summary>Setting another value fires onValueChanged.</summary>
        public int value
        {
            get => current;
            set
            {
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
