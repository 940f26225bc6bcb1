// Stand-in for Unity's UnityEngine.UI.ScrollRect (Unity is not on these machines): holds the scroll position;
// setting it raises onValueChanged. Nothing is measured, dragged or moved.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        Vector2 m_Position = new Vector2(0f, 1f);

        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public RectTransform content { get; set; }

        public Vector2 normalizedPosition
        {
            get { return m_Position; }
            set
            {
                if (m_Position == value) return;
                m_Position = value;
                onValueChanged.Invoke(value);
            }
        }

        public float verticalNormalizedPosition
        {
            get { return m_Position.y; }
            set { normalizedPosition = new Vector2(m_Position.x, value); }
        }
    }
}
