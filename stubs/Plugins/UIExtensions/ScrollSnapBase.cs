// Stand-in for Unity UI Extensions' ScrollSnapBase and HorizontalScrollSnap (UnityEngine.UI.Extensions), with this
// project's additions (Enabled, Settled, the target page on the start event, SelectionChangeAsObservable). The pages
// are ChildObjects, or else the children of the ScrollRect's content. Nothing animates, so a page change is immediate
// and the snap is always settled: GoToScreen raises the start and go-to events, sets CurrentPage, then raises the end
// event. A drag raises the start event with no target page and ends on the current page. Enabled holds what is set.
using System;
using UniRx;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollSnapBase : MonoBehaviour
    {
        [Serializable]
        public class SelectionChangeStartEvent : UnityEvent<int?> { }

        [Serializable]
        public class SelectionPageEvent : UnityEvent<int> { }

        public int StartingScreen;
        public GameObject[] ChildObjects;
        public SelectionChangeStartEvent OnSelectionChangeStartEvent = new SelectionChangeStartEvent();
        public SelectionPageEvent OnGoToScreenEvent = new SelectionPageEvent();
        public SelectionPageEvent OnSelectionChangeEndEvent = new SelectionPageEvent();

        public int CurrentPage { get; private set; }

        public bool Enabled { get; set; }

        public bool Settled
        {
            get { return true; }
        }

        protected virtual void Start()
        {
            if (ChildObjects.Length == 0)
            {
                var content = GetComponent<ScrollRect>().content;
                ChildObjects = new GameObject[content.childCount];
                for (var i = 0; i < ChildObjects.Length; i++)
                {
                    ChildObjects[i] = content.GetChild(i).gameObject;
                }
            }
            CurrentPage = StartingScreen;
        }

        public void GoToScreen(int screenIndex)
        {
            if (screenIndex < 0 || screenIndex >= ChildObjects.Length)
            {
                return;
            }
            OnSelectionChangeStartEvent.Invoke(screenIndex);
            OnGoToScreenEvent.Invoke(screenIndex);
            CurrentPage = screenIndex;
            OnSelectionChangeEndEvent.Invoke(screenIndex);
        }

        public void NextScreen()
        {
            GoToScreen(CurrentPage + 1);
        }

        public void PreviousScreen()
        {
            GoToScreen(CurrentPage - 1);
        }

        public IObservable<int> SelectionChangeAsObservable()
        {
            return OnSelectionChangeEndEvent.AsObservable();
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            OnSelectionChangeStartEvent.Invoke(null);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            OnSelectionChangeEndEvent.Invoke(CurrentPage);
        }
    }

    public class HorizontalScrollSnap : ScrollSnapBase
    {
    }
}
