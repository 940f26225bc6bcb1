/*
 * Tracks which subscriptions lie near any player and raises a subscription's event when that
 * status changes. A Subscription joins the grid of the shared singleton once it has a handler, is
 * added again when it moves, and leaves the grid when its last handler is removed. Each
 * CheckProximityToPlayers call queries the grid around every player's x/z position. It fires true
 * for newly near subscriptions and false for ones no longer near, then keeps the new set for the
 * next call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerProximityNotifier
{
    public class Subscription
    {
        private event Action<bool> _updateNearPlayerStatus;

        private Vector3 _location;

        public Vector3 Location
        {
            get { return _location; }
            set
            {
                _location = value;
                // A move updates the grid only while a handler is attached, so an unsubscribed
                // subscription stays out of it.
                if (_updateNearPlayerStatus != null)
                    Instance.Subscribe(this);
            }
        }

        public event Action<bool> OnUpdateNearPlayerStatus
        {
            add
            {
                _updateNearPlayerStatus += value;
                // Subscribe is called on every add, not just the first, so each extra handler
                // re-adds the subscription at its current location.
                if (_updateNearPlayerStatus != null)
                    Instance.Subscribe(this);
            }
            remove
            {
                _updateNearPlayerStatus -= value;
                if (_updateNearPlayerStatus == null)
                    Instance.Unsubscribe(this);
            }
        }

        public void UpdateNearPlayerStatus(bool nearby)
        {
            if (_updateNearPlayerStatus != null)
                _updateNearPlayerStatus(nearby);
        }
    }

    private static PlayerProximityNotifier _instance;

    public static PlayerProximityNotifier Instance
    {
        get { return _instance ?? (_instance = new PlayerProximityNotifier()); }
    }

    private HashSet<Subscription> _nearbySubscriptions = new HashSet<Subscription>();

    private readonly ProximityGrid<Subscription> _proximityGrid;

    public PlayerProximityNotifier()
    {
        _proximityGrid = new ProximityGrid<Subscription>(new Vector2(100f, 100f));
    }

    public void CheckProximityToPlayers(IEnumerable<Vector3> playerLocations)
    {

        IEnumerable<Subscription> nearbySubs = Enumerable.Empty<Subscription>();
        foreach (var player in playerLocations)
        {
            nearbySubs = nearbySubs.Concat(
                _proximityGrid.GetNearby(new Vector2(player.x, player.z))
            );
        }

        var nearby = new HashSet<Subscription>(nearbySubs.Distinct());
        foreach (var sub in nearby)
        {
            // For example, with {A,B} near before and {B,C} now: C gets true, B is dropped here,
            // and A is left for the false loop.
            if (_nearbySubscriptions.Contains(sub))
            {
                _nearbySubscriptions.Remove(sub);
            }
            else
            {
                sub.UpdateNearPlayerStatus(true);
            }
        }

        foreach (var sub in _nearbySubscriptions)
        {
            sub.UpdateNearPlayerStatus(false);
        }

        _nearbySubscriptions = nearby;
    }

    private void Subscribe(Subscription sub)
    {
        // Height is ignored, because the grid works on the x and z plane.
        _proximityGrid.Add(sub, new Vector2(sub.Location.x, sub.Location.z));
    }

    private void Unsubscribe(Subscription sub)
    {
        _proximityGrid.Remove(sub);
    }
}
