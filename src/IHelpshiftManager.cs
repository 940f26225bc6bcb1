/*
 * Exposes a readiness stream, a call that shows FAQs and a stream that delivers the unread message
 * count.
 */
using UniRx;

public interface IHelpshiftManager {
    IObservable<Unit> WhenReady();
    void ShowFAQs();
    IObservable<int> RequestUnreadMessagesCount();
}
