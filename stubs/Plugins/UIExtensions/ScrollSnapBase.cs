// Stand-in for Unity UI Extensions' ScrollSnapBase and HorizontalScrollSnap (UnityEngine.UI.Extensions), with this
// project's additions (Enabled, Settled, the target page on the start event, SelectionChangeAsObservable). The pages
// are ChildObjects, or else the children of the ScrollRect's content. Nothing animates, so a page change is immediate
// and the snap is settled except during GoToScreen, which raises the start and go-to events, sets CurrentPage, turns on
// the Pagination child toggle of that page (and off the others), then raises the end event. The drag handlers do
// nothing: no drag reaches them here. Enabled holds what is set.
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
        public GameObject Pagination;
        public SelectionChangeStartEvent OnSelectionChangeStartEvent = new SelectionChangeStartEvent();
        public SelectionPageEvent OnGoToScreenEvent = new SelectionPageEvent();
        public SelectionPageEvent OnSelectionChangeEndEvent = new SelectionPageEvent();

        public int CurrentPage { get; private set; }

        bool _changing;

        public bool Enabled { get; set; }

        public bool Settled
        {
            get { return !_changing; }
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
            ChangeBulletsInfo(CurrentPage);
        }

        public void GoToScreen(int screenIndex)
        {
            if (screenIndex < 0 || screenIndex >= ChildObjects.Length)
            {
                return;
            }
            _changing = true;
            OnSelectionChangeStartEvent.Invoke(screenIndex);
            OnGoToScreenEvent.Invoke(screenIndex);
            CurrentPage = screenIndex;
            ChangeBulletsInfo(screenIndex);
            _changing = false;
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

        void ChangeBulletsInfo(int targetScreen)
        {
            if (Pagination == null)
            {
                return;
            }
            for (var i = 0; i < Pagination.transform.childCount; i++)
            {
                Pagination.transform.GetChild(i).GetComponent<Toggle>().isOn = i == targetScreen;
            }
        }

        public IObservable<int> SelectionChangeAsObservable()
        {
            return OnSelectionChangeEndEvent.AsObservable();
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }

    public class HorizontalScrollSnap : ScrollSnapBase
    {
    }
}
