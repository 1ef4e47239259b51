// Stands in for Unity's UnityEngine.UI and TextMeshPro, which can't run here: only the members
// the game's scripts call, and the toggle's change event that the scene wires. Nothing is drawn.
namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        public float value;
    }

    public class Toggle : Behaviour
    {
        bool on;
        public System.Action onValueChanged;

        public bool isOn
        {
            get => on;
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged?.Invoke();
                }
            }
        }
    }

    public class Image : Behaviour
    {
        public Color color;
    }

    public class Button : Behaviour
    {
        public Image image = new Image();
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text = string.Empty;
    }
}
