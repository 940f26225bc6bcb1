/*
 * Routes messages to subscribers by exact message type, holding each owner through a WeakObject so
 * a subscription lapses once its owner is gone. Subscribe wraps the owner and action in a
 * Subscriber<T> filed under typeof(T). Broadcast calls each subscriber for that type and prunes
 * null or invalid entries as it goes. Unsubscribe removes every entry of that type whose owner is
 * the given object. Each owner holds at most one subscription per message type.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class Broadcaster {
    /// <summary>
    /// A message of a derived type reaches only subscribers of that exact type, not those of its
    /// base type.
    /// </summary>
    private Dictionary<Type, List<Subscriber>> _Subscribers
        = new Dictionary<Type, List<Subscriber>>();

    public void Subscribe<T>(object owner, Action<T> action)
        where T : Broadcaster.Message {

        Subscriber<T> subscriber = new Subscriber<T>();
        subscriber.Owner = new WeakObject(owner);
        subscriber.Action = action;
        AddSubscriber(subscriber);
    }

    public void Unsubscribe<T>(object owner)
        where T : Broadcaster.Message {

        if (owner == null) {
            return;
        }
        List<Subscriber> list;
        if (!_Subscribers.TryGetValue(typeof(T), out list)) {
            return;
        }

        list.RemoveAll(delegate(Subscriber obj) {
            if (obj != null
                && obj.Owner.Target == owner) {
                return true;
            }
            return false;
        });
    }

    public void Broadcast<T>(T message)
        where T : Broadcaster.Message {

        List<Subscriber> list;

        if (!_Subscribers.TryGetValue(typeof(T), out list)) {
            return;
        }

        //For each subscriber in the list, call the stored action.
        for (int i = list.Count - 1; i >= 0; --i) {
            // Walking from the end lets RemoveAt prune entries without skipping the next one. As a
            // result, handlers run in reverse order of subscription.
            Subscriber obj = list[i];
            if (obj == null || !obj.IsValid) {
                list.RemoveAt(i);
                continue;
            }

            // Always a Subscriber<T>, since AddSubscriber files each subscriber under its own
            // typeof(T).
            Subscriber<T> subscriber = obj as Subscriber<T>;
            subscriber.Action(message);
        }
    }

    private void AddSubscriber<T>(Subscriber<T> subscriber)
        where T : Broadcaster.Message {

        if (subscriber == null || !subscriber.IsValid) {
            Debug.LogWarning("Unable to subscribe. Subscriber is null or invalid.");
            return;

        }
        Type keyType = typeof(T);
        List<Subscriber> list;
        if (_Subscribers.TryGetValue(keyType, out list)) {
            // Invalid entries are not counted as duplicates, so an owner whose earlier
            // subscription lapsed can subscribe again.
            if (list.Exists(delegate(Subscriber obj) {
                if (obj == null || !obj.IsValid) {
                    return false;
                }
                if (obj.Owner.Target == subscriber.Owner.Target) {
                    return true;
                }
                return false;
            })) {
                Debug.LogWarning(
                    "Unable to subscribe. Subscriber with match owner and type already exists");
                return;
            }
            list.Add(subscriber);
            return;
        }
        list = new List<Subscriber>{ subscriber };
        _Subscribers.Add(keyType, list);
    }


    public abstract class Message { }


    /// <summary>
    /// Non-generic base, so subscribers for different message types share one list type in the
    /// dictionary.
    /// </summary>
    abstract class Subscriber {
        protected Subscriber () {}
        public WeakObject Owner { get; set; }
        public abstract bool IsValid { get; }
    }


    class Subscriber<T> : Subscriber
        where T : Broadcaster.Message {

        public Subscriber () : base() {}

        static Action<T> GetAction(Subscriber subscriber) {
            if (subscriber == null) {
                return null;
            }
            Subscriber<T> obj = subscriber as Subscriber<T>;
            if (obj == null) {
                return null;
            }
            return obj.Action;
        }

        public Action<T> Action { get; set; }

        /// <summary>
        /// Invalid once the owner is gone or no action was given; Broadcast removes such entries.
        /// </summary>
        public override bool IsValid {
            get {
                if (Owner == null
                    || !Owner.IsAlive) {
                    return false;
                }
                if (Action == null) {
                    return false;
                }
                return true;
            }
        }
    }
}
