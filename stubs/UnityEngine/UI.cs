// Stand-in for UnityEngine.UI: graphics and controls keep the values scripts give them. A
// button's press is the scripts' own handler, called as the button would call it.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
    }

    public class Slider : Selectable
    {
        public float value;
    }

    /// <summary>
    /// The field's text is also shown by its text component, as the input field shows it.
    /// </summary>
    public class InputField : Selectable
    {
        public int characterLimit;
        public Text textComponent;
        private string content = string.Empty;

        public string text
        {
            get { return content; }
            set
            {
                content = characterLimit > 0 && value.Length > characterLimit ? value.Substring(0, characterLimit) : value;
                if (textComponent != null)
                {
                    textComponent.text = content;
                }
            }
        }
    }
}
