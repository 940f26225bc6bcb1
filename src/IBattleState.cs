/*
 * Declares the battle layout for each team: cores, left and right gates, their focus transforms
 * and positions, heroes, world actors, camera rotation and authority ids. It also declares
 * conversion between map sides and checks against the enemy gate line.
 */
using UnityEngine;
using System;
using UniRx;

public interface IBattleState {
/// <summary>
/// Both instantiation calls report completion through the returned stream.
/// </summary>
IObservable<Unit> InstantiateTeams();
IObservable<Unit> InstantiateCapturePoint();
IGameUnit GateForTeam(Team team, MapSide.ServerSide side);
IGameUnit CoreForTeam(Team team);
ITransform CoreFocusForTeam(Team team);
ITransform LeftGateFocusForTeam(Team team);
ITransform RightGateFocusForTeam(Team team);
IHero HeroForTeam(Team team);
IWorldActor WorldActorForTeam(Team team);
MapSide.ServerSide ServerSideForClientSide(MapSide.ClientSide side);
MapSide.ServerSide SideForPosition(Vector3 position);
float CameraYRotationForTeam (Team team);
Vector3 GetCorePosition(Team team);
Vector3 GetLeftGatePosition(Team team);
Vector3 GetRightGatePosition(Team team);
string AuthorityIdForTeam(Team team);
bool IsLookingThroughEnemyGate(Team localTeam, Vector3 viewerPosition, Vector3 targetPosition);
bool IsBehindEnemyGateLine(Team localTeam, Vector3 position);
}
