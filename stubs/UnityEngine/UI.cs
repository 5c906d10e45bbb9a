// Stand-in for Unity's uGUI components (UnityEngine.UI, UnityEngine.EventSystems.UIBehaviour): plain values,
// nothing is drawn. Also declares the namespaces the scripts import without using anything from them.
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }

    public class Selectable : UIBehaviour
    {
        Image img;
        /// <summary>The target graphic: the Image on the same object (added if the object has none).</summary>
        public Image image
        {
            get
            {
                if (ReferenceEquals(img, null) && !ReferenceEquals(gameObject, null))
                    img = GetComponent<Image>() ?? gameObject.AddComponent<Image>();
                return img;
            }
            set { img = value; }
        }
    }

    public class Button : Selectable { }

    public class Slider : Selectable
    {
        float v;
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public float value { get { return v; } set { v = Mathf.Clamp(value, minValue, maxValue); } }
    }
}

namespace UnityEngine.Events { internal class _Unused { } }
namespace UnityEngine.SceneManagement { internal class _Unused { } }
namespace UnityEngine.SocialPlatforms { internal class _Unused { } }
namespace UnityEngine.SocialPlatforms.GameCenter { internal class _Unused { } }
