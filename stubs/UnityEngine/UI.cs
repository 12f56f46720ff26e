// Stands in for Unity's uGUI: buttons with their click event, and the scene's EventSystem.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call)
        {
            calls += call;
        }

        public void Invoke()
        {
            calls?.Invoke();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        private void Awake()
        {
            current = this;
        }

        /// <summary>
        /// Selection only steers keyboard navigation of the UI and its look, which are not here.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();

        /// <summary>
        /// Leaves the highlighted look, which only a renderer would draw.
        /// </summary>
        public void OnDeselect(BaseEventData eventData)
        {
        }
    }
}
