/*
 * Tracks inbox message counts and provides a change stream for each category. It also offers paged
 * fetching of reward and info messages, reward claiming, marking a message type as read, and a
 * refresh.
 */
using UniRx;
using System.Collections.Generic;

public interface IInboxManager
{
    int NewMessagesCount { get; }
    int NewRewardMessagesCount { get; }
    int NewInfoMessagesCount { get; }
    IObservable<int> ObserveNewMessagesCountChanged();
    IObservable<int> ObserveNewClanMessagesCountChanged();
    IObservable<int> ObserveNewInfoMessagesCountChanged();
    IObservable<int> ObserveNewRewardMessagesCountChanged();
    IObservable<string> ObserveMessageDeleted();
    IObservable<bool> MarkAsRead(InboxMessageType messageType);

    IObservable<bool> ObtainReward(string id);
    /// <summary>
    /// Reward and info messages are fetched in index ranges from startIndex to endIndex rather than
    /// all at once.
    /// </summary>
    IObservable<List<RewardMessage>> GetRewardMessages(int startIndex, int endIndex);
    IObservable<List<InfoMessage>> GetInfoMessages(int startIndex, int endIndex);
    void UpdateInbox();
}
