// Stand-in for the Unity engine: ScrollRect and the vertical layout group, keeping what the code sets. Lays out and renders nothing.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public bool vertical = true;
        public Scrollbar verticalScrollbar;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        private Vector2 _position = new Vector2(0f, 1f);

        /// <summary>Scroll position, (0, 1) at the top left; a change fires onValueChanged.</summary>
        public Vector2 normalizedPosition
        {
            get => _position;
            set
            {
                if (_position == value)
                    return;
                _position = value;
                onValueChanged.Invoke(value);
            }
        }

        public float verticalNormalizedPosition
        {
            get => _position.y;
            set => normalizedPosition = new Vector2(_position.x, value);
        }
    }

    public class VerticalLayoutGroup : UIBehaviour
    {
        public float spacing;

        public void CalculateLayoutInputVertical() { }
    }
}
