// Stand-in for Unity UI Extensions' ScrollRectEx (UnityEngine.UI.Extensions), with the scrolling helpers this project
// added to it. Nothing is laid out, so ScrollTo and ScrollToBeneath move the content at once so that the given element
// stands level with this scroll view. ScrollDownLooping moves a panel up at a steady speed by the given distance and
// starts over, until DisposeScroll; there is no pause between loops, so DisposeScrollWait has nothing to stop.
using System;
using UniRx;

namespace UnityEngine.UI.Extensions
{
    public class ScrollRectEx : ScrollRect
    {
        const float kLoopSpeed = 50f;

        IDisposable _scroll;

        public void ScrollTo(RectTransform target, RectTransform content)
        {
            content.position += new Vector3(0f, transform.position.y - target.position.y, 0f);
        }

        public void ScrollToBeneath(RectTransform header, RectTransform content)
        {
            ScrollTo(header, content);
        }

        public void ScrollDownLooping(RectTransform panel, float distance)
        {
            DisposeScroll();
            var start = panel.localPosition;
            _scroll = Observable.EveryUpdate().Subscribe(_ =>
            {
                var moved = panel.localPosition.y - start.y + kLoopSpeed * Time.deltaTime;
                panel.localPosition = start + new Vector3(0f, moved > distance ? 0f : moved, 0f);
            });
        }

        public void DisposeScroll()
        {
            if (_scroll != null)
            {
                _scroll.Dispose();
                _scroll = null;
            }
        }

        public void DisposeScrollWait()
        {
        }
    }
}
