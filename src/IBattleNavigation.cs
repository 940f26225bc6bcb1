/*
 * Declares each team's traversable tags as an int and a stream of changes to the navigable area.
 */
using UniRx;
using System;

public interface IBattleNavigation {
int GetTraversableTags(Team team);
IObservable<Unit> OnNavigableAreaChangedForTeam(Team team);
}
