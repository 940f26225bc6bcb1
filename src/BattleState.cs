/*
 * Tracks each team's battle units (hero, core, left and right gates, world actor) plus camera
 * focus transforms, and answers team, side and line-of-sight queries about them. InstantiateTeams
 * loads each faction's terrain texture and lightmap on every peer; on the host it also spawns, per
 * team, the world actor container first and then scene, hero, gates and core together. Each
 * spawned unit's identifier goes out as a SetUnitForTeam network message. The handler subscribed
 * in OnInject decodes such messages into the matching property. Dispose removes that handler and
 * releases the despawn subscriptions and the instance registration.
 */
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;
using UniRx;
using GameSparks.Api.Responses;
using System;

public class BattleState : IBattleState, System.IDisposable
{
    /// <summary>
    /// Root of the spawn layout: its children are looked up by Team.ToString(), and each has child
    /// nodes "Hero", "Core", "CoreFocus", "LeftGate" and "RightGate".
    /// </summary>
    [Inject(Id = "SpawnPoints")]
    Transform SpawnPoints;

    [Inject]
    IBattleMatchParticipants BattleMatchParticipants;

    [Inject]
    CurrentMatchParameters CurrentMatchParameters;

    [Inject]
    INetworking Networking;

    [Inject]
    IEntityManager EntityManager;

    [Inject]
    IFortressDataCache FortressDataCache;

    [Inject]
    IBattleGameState BattleGameState;

    [Inject]
    IDataTableManager DataTableManager;

    [Inject]
    INetworkMessageManager NetworkMessageManager;

    [Inject]
    IResourceManager ResourceManager;

    [Inject]
    IMapTerrainTextureHandler MapTerrainTextureHandler;

    [Inject]
    IInstanceProvider InstanceProvider;

    [Inject]
    ITeamUtility TeamUtility;

    [Inject]
    INetworkSerializer NetworkSerializer;

    [Inject]
    IStringLookup StringLookup;

    public IHero HeroA { get; private set; }

    public IGameUnit CoreA { get; private set; }

    public ITransform CoreFocusA { get; private set; }

    public IGameUnit GateLeftA { get; private set; }

    public IGameUnit GateRightA { get; private set; }

    public ITransform LeftGateFocusA { get; private set; }

    public ITransform RightGateFocusA { get; private set; }

    public IHero HeroB { get; private set; }

    public IGameUnit CoreB { get; private set; }

    public ITransform CoreFocusB { get; private set; }

    public IGameUnit GateLeftB { get; private set; }

    public IGameUnit GateRightB { get; private set; }

    public ITransform LeftGateFocusB { get; private set; }

    public ITransform RightGateFocusB { get; private set; }

    public IWorldActor WorldActorA { get; private set; }

    public IWorldActor WorldActorB { get; private set; }

    UniRx.CompositeDisposable _disposables = new UniRx.CompositeDisposable();

    private const string kWorldActorPrefabPath = "Content/world_actor_prefab";

    /// <summary>
    /// Primed above the 10000 threshold that SetGateForTeam checks, so the first gate registered
    /// for a team replaces it with that gate's z; IsBehindEnemyGateLine reads these as each team's
    /// gate line.
    /// </summary>
    private float _gateA_z = 20000.0f; // These are primed IRL, but these are on the safe side just in case.
    private float _gateB_z = 20000.0f;

    /// <summary>
    /// Filled on the first read of Participants and reused afterwards, so later changes to the
    /// participant list are not seen.
    /// </summary>
    string[] _participants_cached = null;

    //____________________________________________________________________
    UniRx.IObservable<Unit> UpdateSceneForTeam(Team team)
    {
        FactionData factionData = GetFactionData(team);

        // The texture and lightmap load in parallel; each Do hands its asset to the terrain
        // handler for this team before the value is reduced to Unit.
        var sceneTextureObservable = ResourceManager.LoadAssetAsync<Texture>(factionData.sceneTexture).Do(texture =>
            {
                MapTerrainTextureHandler.SetTexture(team, texture);
            }).AsUnitObservable();

        var sceneLightmapObservable = ResourceManager.LoadAssetAsync<Texture>(factionData.sceneLightmap).Do(lightmap =>
            {
                MapTerrainTextureHandler.SetLightmap(team, lightmap);
            }).AsUnitObservable();

        // Emits one Unit per loaded asset (two per team) and completes once both loads complete.
        return UniRx.Observable.Merge(new UniRx.IObservable<Unit>[] { sceneTextureObservable, sceneLightmapObservable });
    }

    //____________________________________________________________________
    public UniRx.IObservable<Unit> InstantiateTeams()
    {
        // Scene setup runs for both teams on every peer; non-host peers return only this, since
        // unit spawning is host work.
        var setupSceneObservable = UniRx.Observable.Merge(new UniRx.IObservable<Unit>[] {
            UpdateSceneForTeam(Team.TeamA),
            UpdateSceneForTeam(Team.TeamB)
        });

        if (!Networking.IsHost)
        {
            return setupSceneObservable;
        }

        // The participant list is snapshotted when subscribed; Range yields one spawn chain per
        // index, index 0 becoming TeamA and every other index TeamB. A single Unit is emitted only
        // after all chains complete, and returning the inner subscription lets disposal of the
        // outer one cancel spawning.
        var spawnObservable = UniRx.Observable.Create<Unit>(observer =>
            {
                string[] p = BattleMatchParticipants.Participants.ToArray();

                return UniRx.Observable.Range(0, p.Length).SelectMany(i =>
                {
                    return CreateTeamSpawnObservable(i);
                }).DoOnCompleted(() =>
                {
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                }).Subscribe();
            });

        // Completes once both the scene loads and the host spawn chain have finished.
        return UniRx.Observable.Merge(new UniRx.IObservable<Unit>[] { setupSceneObservable, spawnObservable });
    }

    public UniRx.IObservable<Unit> InstantiateCapturePoint()
    {
        // Non-hosts, or matches without a capture point, get an immediate single Unit so callers
        // can chain on the result either way.
        if (!Networking.IsHost || !CurrentMatchParameters.SpawnCapturePoint)
        {
            return Observable.ReturnUnit();

        }
        else
        {
            // Spawned at the origin with Team.None, so the capture point belongs to neither team.
            return EntityManager.InstantiateNetwork("Content/gen_prop_capture_prefab", default(Vector3), default(Quaternion), true, null, new ActorNetworkData()
                {
                    Team = Team.None
                }).AsUnitObservable();
        }
    }

    //____________________________________________________________________
    public IGameUnit GateForTeam(Team team, MapSide.ServerSide side)
    {
        if (team == Team.TeamA)
        {
            return side == MapSide.ServerSide.Left ? GateLeftA : GateRightA;
        }
        else if (team == Team.TeamB)
        {
            return side == MapSide.ServerSide.Left ? GateLeftB : GateRightB;
        }

        return null;
    }

    //____________________________________________________________________
    public IGameUnit CoreForTeam(Team team)
    {
        if (team == Team.TeamA)
        {
            return CoreA;
        }
        else if (team == Team.TeamB)
        {
            return CoreB;
        }

        return null;
    }

    public ITransform CoreFocusForTeam(Team team)
    {
        if (team == Team.TeamA)
        {
            return CoreFocusA;
        }
        else if (team == Team.TeamB)
        {
            return CoreFocusB;
        }

        return null;
    }

    public ITransform LeftGateFocusForTeam(Team team)
    {
        if (team == Team.TeamA)
        {
            return LeftGateFocusA;
        }
        else if (team == Team.TeamB)
        {
            return LeftGateFocusB;
        }

        return null;
    }

    public ITransform RightGateFocusForTeam(Team team)
    {
        if (team == Team.TeamA)
        {
            return RightGateFocusA;
        }
        else if (team == Team.TeamB)
        {
            return RightGateFocusB;
        }

        return null;
    }

    //____________________________________________________________________
    public IHero HeroForTeam(Team team)
    {
        if (team == Team.TeamA)
        {
            return HeroA;
        }
        else if (team == Team.TeamB)
        {
            return HeroB;
        }

        return null;
    }

    //____________________________________________________________________
    public IWorldActor WorldActorForTeam(Team team)
    {
        if (team == Team.TeamA)
        {
            return WorldActorA;
        }
        else if (team == Team.TeamB)
        {
            return WorldActorB;
        }

        return null;
    }

    //____________________________________________________________________
    public MapSide.ServerSide ServerSideForClientSide(MapSide.ClientSide side)
    {
        if (BattleGameState.LocalTeam == Team.TeamA)
        {
            // If you're playing as TeamA, inverse the side to represent the server-side.
            MapSide.ServerSide invSide = (side == MapSide.ClientSide.Left) ? MapSide.ServerSide.Right : MapSide.ServerSide.Left;
            return invSide;
        }
        else
        {   // You are playing as TeamB
            // From TeamBs point of view the side is identical to the server side.
            return (side == MapSide.ClientSide.Left) ? MapSide.ServerSide.Left : MapSide.ServerSide.Right;
        }
    }

    //____________________________________________________________________
    public MapSide.ServerSide SideForPosition(Vector3 position)
    {
        // Positions with x exactly 0 count as Right.
        return (position.x < 0.0f) ? MapSide.ServerSide.Left : MapSide.ServerSide.Right;
    }

    //____________________________________________________________________
    public float CameraYRotationForTeam(Team team)
    {
        // TeamA's camera is turned half a circle, matching the mirrored sides in
        // ServerSideForClientSide.
        return (team == Team.TeamA) ? 180 : 0;
    }

    //____________________________________________________________________
    public Vector3 GetCorePosition(Team team)
    {
        // Reads the spawn node, not the spawned core unit; Vector3.zero is returned when the team
        // node or its "Core" child is missing, which cannot be told apart from a core at the
        // origin.
        var spawnTransform = GetTeamSpawnTransform(team);

        if (spawnTransform == null)
        {
            return Vector3.zero;
        }

        var transform = spawnTransform.Find("Core");
        return (transform == null) ? Vector3.zero : transform.position;
    }

    //____________________________________________________________________
    public Vector3 GetLeftGatePosition(Team team)
    {
        // Like the core lookup, this is the spawn node's position, not the gate unit's current
        // position.
        var spawnTransform = GetTeamSpawnTransform(team);
        return spawnTransform.Find("LeftGate").position;
    }

    //____________________________________________________________________
    public Vector3 GetRightGatePosition(Team team)
    {
        var spawnTransform = GetTeamSpawnTransform(team);
        return spawnTransform.Find("RightGate").position;
    }

    //____________________________________________________________________
    public string AuthorityIdForTeam(Team team)
    {
        
        // With fewer than two participants a warning is logged and the literal "nothing" comes
        // back instead of a participant id.
        if (Participants.Length < 2)
        {
            Debug.LogWarning("COMMENT :: Authority ID is now empty but the game tried to access it.");
            return "nothing";
        }
        // TeamA takes participant 0; every other team value takes participant 1.
        return Participants[(team == Team.TeamA) ? 0 : 1];
    }

    private string[] Participants
    {
        get
        {
            if (_participants_cached.IsNull())
            {
                _participants_cached = BattleMatchParticipants.Participants.ToArray();
            }
            return _participants_cached;
        }
    }

    /// <summary>
    /// True only when viewer and target are on the same x side, the enemy gate on that side is
    /// registered and alive with health above zero, the target is not the gate itself, and the gate
    /// lies between them along the local team's forward z. Example with forward z +1 and gate z 10:
    /// viewer z 5 gives viewDZ -5, target z 15 gives targetDZ +5, so the view passes through the
    /// gate.
    /// </summary>
    public bool IsLookingThroughEnemyGate(Team localTeam, Vector3 viewerPosition, Vector3 targetPosition)
    {
        var viewerSide = SideForPosition(viewerPosition);
        var targetSide = SideForPosition(targetPosition);

        if (viewerSide != targetSide) return false;

        var enemyTeam = TeamUtility.GetOtherTeam(localTeam);
        var gate = GateForTeam(enemyTeam, targetSide);

        // A despawned gate leaves its slot empty and no longer blocks the view.
        if (gate == null) return false;

        // Squared distance under 0.00001 (about 0.003 units) means the target is the gate itself,
        // which never counts as behind it.
        if ((gate.GetPosition() - targetPosition).sqrMagnitude < 0.00001f)
        {
            return false;
        }

        float viewDZ = viewerPosition.z - gate.GetPosition().z;
        float targetDZ = targetPosition.z - gate.GetPosition().z;
        float forwardDZ = TeamUtility.TeamForward(localTeam).z;

        // Mathf.Sign returns +1 for zero, so a viewer exactly on the gate's z counts as on the
        // forward side and the result is false.
        if (gate.IsAlive() && gate.GetCurrentNormalizedHealth() > 0.0f && Mathf.Sign(targetDZ) == Mathf.Sign(forwardDZ) && Mathf.Sign(viewDZ) != Mathf.Sign(forwardDZ))
        {
            return true;
        }

        return false;
    }

    public bool IsBehindEnemyGateLine(Team localTeam, Vector3 position)
    {
        // TeamA checks against TeamB's gate line and any other team against TeamA's; until a gate
        // registers the line stays at 20000.
        float gateZ = localTeam == Team.TeamA ? _gateB_z : _gateA_z;

        // The comparison follows the forward direction: with forward z positive and a gate line at
        // 30, z 31 is behind it and z 30 is not.
        return TeamUtility.TeamForward(localTeam).z > 0.0f ? position.z > gateZ : position.z < gateZ;
    }

    public void Dispose()
    {
        // The same delegate passed to Subscribe in OnInject must be given here for the handler to
        // be removed.
        if (NetworkMessageManager != null)
        {
            NetworkMessageManager.Unsubscribe((int)NetworkMessageType.SetUnitForTeam, SetUnitForTeam);
        }
        _disposables.Dispose();
    }

    private void SetUnitForTeam(byte[] data)
    {
        // Message types not listed in the switch are ignored.
        var networkData = (SetUnitForTeamNetworkData)new SetUnitForTeamNetworkData().FromBytes(NetworkSerializer, data);
        var identifier = new UniqueIdentifier(networkData.UnitId);

        switch (networkData.UnitType)
        {
            case SetUnitForTeamNetworkData.EUnitType.Core:
                SetCoreForTeam(identifier, networkData.Team);
                break;
            case SetUnitForTeamNetworkData.EUnitType.Gate:
                SetGateForTeam(identifier, networkData.Team, networkData.ServerSide);
                break;
            case SetUnitForTeamNetworkData.EUnitType.Hero:
                SetHeroForTeam(identifier, networkData.Team);
                break;
            case SetUnitForTeamNetworkData.EUnitType.WorldActor:
                SetWorldActorForTeam(identifier, networkData.Team);
                break;
        }
    }

    /// <summary>
    /// A null identifier clears the slot; otherwise the entity's IHero is stored and its despawn
    /// calls back here with null, so the slot empties when the hero despawns. Teams other than
    /// TeamA or TeamB change nothing.
    /// </summary>
    private void SetHeroForTeam(UniqueIdentifier identifier, Team team)
    {
        IHero hero = null;

        if (identifier != null)
        {
            var entity = EntityManager.FindEntity(identifier);
            hero = entity.GetComponent<IHero>();

            // Despawn subscription
            var gameUnit = entity.GetComponent<IGameUnit>();
            gameUnit.GetDespawnObservable().Subscribe(_ =>
            {
                SetHeroForTeam(null, team);

            }).AddTo(_disposables);
        }

        if (team == Team.TeamA)
        {
            HeroA = hero;
        }

        if (team == Team.TeamB)
        {
            HeroB = hero;
        }
    }

    /// <summary>
    /// All assignments sit inside the identifier check, so a null identifier, including the one
    /// sent by the despawn callback, leaves CoreA, CoreB and their focus values unchanged. The
    /// focus comes from the "CoreFocus" spawn node, not the core unit.
    /// </summary>
    private void SetCoreForTeam(UniqueIdentifier identifier, Team team)
    {
        IGameUnit core = null;

        if (identifier != null)
        {
            var entity = EntityManager.FindEntity(identifier);
            core = entity.GetComponent<IGameUnit>();

            core.GetDespawnObservable().Subscribe(_ =>
            {
                SetCoreForTeam(null, team);

            }).AddTo(_disposables);

            var teamTransform = GetTeamSpawnTransform(team);
            var coreFocus = teamTransform.Find("CoreFocus").GetComponent<ITransform>();

            if (team == Team.TeamA)
            {
                CoreA = core;
                CoreFocusA = coreFocus;
            }

            if (team == Team.TeamB)
            {
                CoreB = core;
                CoreFocusB = coreFocus;
            }

            // When the match marks cores immortal, the core gets the "status_tutorial_damageless"
            // status condition as soon as it is registered.
            if (CurrentMatchParameters.CoresImmortal == true)
            {
                core.ApplyStatusCondition(new StatusConditionParameters("status_tutorial_damageless", Vector3.zero));
            }
        }
    }

    /// <summary>
    /// An unknown identifier returns without touching the slot; unlike heroes and gates, no despawn
    /// subscription is made.
    /// </summary>
    private void SetWorldActorForTeam(UniqueIdentifier identifier, Team team)
    {
        IWorldActor worldActor = null;

        if (identifier != null)
        {
            var entity = EntityManager.FindEntity(identifier);
            if (entity == null) return;
            worldActor = entity.GetComponent<IWorldActor>();
        }

        if (team == Team.TeamA)
        {
            WorldActorA = worldActor;
        }

        if (team == Team.TeamB)
        {
            WorldActorB = worldActor;
        }
    }

    /// <summary>
    /// A null identifier from the despawn callback clears the matching gate slot.
    /// </summary>
    private void SetGateForTeam(UniqueIdentifier identifier, Team team, MapSide.ServerSide side)
    {
        IGameUnit gate = null;

        if (identifier != null)
        {
            var entity = EntityManager.FindEntity(identifier);
            gate = entity.GetComponent<IGameUnit>();

            gate.GetDespawnObservable().Subscribe(_ =>
            {
                SetGateForTeam(null, team, side);

            }).AddTo(_disposables);
        }

        if (team == Team.TeamA)
        {
            if (side == MapSide.ServerSide.Left)
            {
                GateLeftA = gate;
            }

            if (side == MapSide.ServerSide.Right)
            {
                GateRightA = gate;
            }

            // Only a gate line still above 10000 is replaced, so once a real position at or below
            // that is stored, later gates for the team leave it alone.
            if (_gateA_z > 10000.0f)
            {
                _gateA_z = gate.GetPosition().z;
            }
        }

        if (team == Team.TeamB)
        {
            if (side == MapSide.ServerSide.Left)
            {
                GateLeftB = gate;
            }
            if (side == MapSide.ServerSide.Right)
            {
                GateRightB = gate;
            }

            if (_gateB_z > 10000.0f)
            {
                _gateB_z = gate.GetPosition().z;
            }
        }
    }

    /// <summary>
    /// Concat runs the world actor container first and starts the merged scene, hero, gate and core
    /// spawns only after it completes.
    /// </summary>
    private UniRx.IObservable<Unit> CreateTeamSpawnObservable(int teamIndex)
    {
        Team team = (teamIndex == 0) ? Team.TeamA : Team.TeamB;
        var authorityId = AuthorityIdForTeam(team);
        Transform spawnTransform = GetTeamSpawnTransform(team);

        return UniRx.Observable.Concat(SpawnContainer(team), new UniRx.IObservable<Unit>[] {
            UniRx.Observable.Merge(
                SpawnScene(team),
                SpawnHero(team, spawnTransform, authorityId),
                SpawnGates(team, spawnTransform),
                SpawnCore(team, spawnTransform)
            )
        });
    }

    private UniRx.IObservable<Unit> SpawnScene(Team team)
    {
        FactionData factionData = GetFactionData(team);

        // TeamA takes the faction's top scene and TeamB its bottom scene.
        var sceneItem = (team == Team.TeamA) ? factionData.sceneTop : factionData.sceneBottom;

        return EntityManager.InstantiateNetwork(sceneItem, Vector3.zero, Quaternion.identity, true, null).AsUnitObservable();
    }

    private UniRx.IObservable<Unit> SpawnHero(Team team, Transform teamSpawnTransform, string authorityId)
    {
        // With enemy hero spawning off, the opponent's hero is skipped but a single Unit is still
        // returned so the surrounding Merge can complete.
        if (!CurrentMatchParameters.SpawnEnemyHero && team == BattleGameState.OpponentTeam)
        {
            return UniRx.Observable.ReturnUnit();
        }

        Transform spawnTransform = teamSpawnTransform.Find("Hero");

        HeroDataTable heroDataTable = FortressDataCache.GetTable<HeroDataTable>();
        HeroData heroData = heroDataTable.GetValue(BattleGameState.HeroIdForTeam(team));

        int playerLevel = BattleGameState.BattleDeckForTeam(team).PlayerLevel;
        // The player level indexes the hero's unitId array directly, so level 0 picks the first
        // unit id.
        string unitId = heroData.unitId[playerLevel];

        UnitDataTable unitTable = FortressDataCache.GetTable<UnitDataTable>();
        UnitData unitData = unitTable.GetValue(unitId);

        return EntityManager.InstantiateNetwork(unitData.prefab, spawnTransform.position, spawnTransform.rotation, true, authorityId,
            new ActorNetworkData()
            {
                Team = team,
                UnitId = unitId
            }).SelectMany(e =>
            {
                // ShuffleDeck is only set when the spawned entity carries the concrete Hero
                // component; the registration message is published either way.
                var hero = e.GetComponent<Hero>();
                if (hero != null)
                {
                    hero.ShuffleDeck = CurrentMatchParameters.ShuffleDecks;
                }

                return PublishSetUnitForTeam(SetUnitForTeamNetworkData.EUnitType.Hero, e.Identifier, team);

            }).AsUnitObservable();
    }

    /// <summary>
    /// The gate focus properties are assigned only here, inside the host spawn chain;
    /// SetGateForTeam does not set them.
    /// </summary>
    private UniRx.IObservable<Unit> SpawnGates(Team team, Transform teamSpawnTransform)
    {
        var leftGateSpawnTransform = teamSpawnTransform.Find("LeftGate");
        var rightGateSpawnTransform = teamSpawnTransform.Find("RightGate");

        if (team == Team.TeamA)
        {
            // The focus is read from the ITransform component on each gate spawn node, leaving
            // that focus null when the node has none.
            LeftGateFocusA = leftGateSpawnTransform.GetComponent<ITransform>();
            RightGateFocusA = rightGateSpawnTransform.GetComponent<ITransform>();
        }
        else
        {
            LeftGateFocusB = leftGateSpawnTransform.GetComponent<ITransform>();
            RightGateFocusB = rightGateSpawnTransform.GetComponent<ITransform>();
        }

        return UniRx.Observable.Merge(
            SpawnGate(team, leftGateSpawnTransform).SelectMany( e => 
                {
                    // The server side travels in the message so the receiver fills the matching
                    // left or right gate slot.
                    return PublishSetUnitForTeam(SetUnitForTeamNetworkData.EUnitType.Gate, e.Identifier, team, MapSide.ServerSide.Left);
                }).AsUnitObservable(),

            SpawnGate(team, rightGateSpawnTransform).SelectMany( e => 
                {
                    return PublishSetUnitForTeam(SetUnitForTeamNetworkData.EUnitType.Gate, e.Identifier, team, MapSide.ServerSide.Right);
                }).AsUnitObservable()
        );
    }

    private UniRx.IObservable<Entity> SpawnGate(Team team, Transform gateSpawnTransform)
    {
        var level = BattleGameState.BattleDeckForTeam(team).PlayerLevel;
        var factionData = GetFactionData(team);

        // Gate unit ids come from the faction's gateByLevel array indexed by the team's player
        // level, as with cores.
        var id = factionData.gateByLevel[level];

        UnitDataTable unitTable = FortressDataCache.GetTable<UnitDataTable>();
        UnitData unitData = unitTable.GetValue(id);

        return EntityManager.InstantiateNetwork(unitData.prefab, gateSpawnTransform.position, gateSpawnTransform.rotation, true, AuthorityIdForTeam(team),
            new ActorNetworkData()
            {
                Team = team,
                UnitId = id
            });
    }

    private UniRx.IObservable<Unit> SpawnCore(Team team, Transform teamSpawnTransform)
    {
        var spawnTransform = teamSpawnTransform.Find("Core");
        var level = BattleGameState.BattleDeckForTeam(team).PlayerLevel;
        var factionData = GetFactionData(team);
        var id = factionData.coreByLevel[level];

        UnitDataTable unitTable = FortressDataCache.GetTable<UnitDataTable>();
        UnitData unitData = unitTable.GetValue(id);

        return EntityManager.InstantiateNetwork(unitData.prefab, spawnTransform.position, spawnTransform.rotation, true, AuthorityIdForTeam(team),
            new ActorNetworkData()
            {
                Team = team,
                UnitId = id
            }).SelectMany(e =>
            {
                return PublishSetUnitForTeam(SetUnitForTeamNetworkData.EUnitType.Core, e.Identifier, team);

            }).AsUnitObservable();
    }

    private UniRx.IObservable<Unit> SpawnContainer(Team team)
    {
        // The container spawns at the origin under the team's authority; its identifier is
        // published as the team's world actor.
        return EntityManager.InstantiateNetwork(kWorldActorPrefabPath, default(Vector3), default(Quaternion), true, AuthorityIdForTeam(team),
            new ActorNetworkData()
            {
                Team = team
            }).SelectMany(e =>
                {
                    return PublishSetUnitForTeam(SetUnitForTeamNetworkData.EUnitType.WorldActor, e.Identifier, team);

                }).AsUnitObservable();
    }

    private Transform GetTeamSpawnTransform(Team team)
    {
        // A direct child lookup by enum name, e.g. "TeamA"; null when no such child exists.
        return SpawnPoints.Find(team.ToString());
    }

    /// <summary>
    /// serverSide defaults to Left; the receiver reads it only for gate messages.
    /// </summary>
    private UniRx.IObservable<Unit> PublishSetUnitForTeam(SetUnitForTeamNetworkData.EUnitType unitType, UniqueIdentifier identifier, Team team, MapSide.ServerSide serverSide = MapSide.ServerSide.Left)
    {
        SetUnitForTeamNetworkData networkData = new SetUnitForTeamNetworkData()
        {
            UnitType = unitType,
            UnitId = identifier._Data,
            Team = team,
            ServerSide = serverSide
        };
 
        return NetworkMessageManager.Publish((int)NetworkMessageType.SetUnitForTeam, networkData.ToBytes(NetworkSerializer));
    }

    /// <summary>
    /// Calls to this method are removed at compile time unless the DEBUG_LOG symbol is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_LOG")]
    private void DebugLog(object msg)
    {
        DebugEx.Log(msg);
    }

    [Inject]
    void OnInject()
    {
        StringLookup.Cache(kWorldActorPrefabPath);
        // The registration handle joins _disposables, so it is released in Dispose together with
        // the despawn subscriptions.
        InstanceProvider.Register<IBattleState>(this).AddTo(_disposables);
        NetworkMessageManager.Subscribe((int)NetworkMessageType.SetUnitForTeam, SetUnitForTeam);
    }

    FactionData GetFactionData(Team team)
    {
        // The team's faction comes from the battle game state and its row from the cached faction
        // data table.
        var faction = BattleGameState.FactionForTeam(team);
        var factionDataTable = FortressDataCache.GetTable<FactionDataTable>();
        return factionDataTable.GetValue(faction);
    }
}
