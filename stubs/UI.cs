// Stands in for Unity's UI and event system (UnityEngine.UI, UnityEngine.EventSystems): the values
// that the scripts set, with nothing drawn.
namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        float value_;
        public float value { get => value_; set => value_ = System.Math.Clamp(value, 0f, 1f); }
    }

    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        void Awake() => current = this;
    }
}
