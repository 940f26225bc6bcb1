/*
 * Keeps a registry of networked entities keyed by identifier and creates, destroys and messages
 * them through the network message manager. A spawn goes out as a serialized message, and the
 * entity is built only when the matching handler, subscribed in OnInject, receives it; that
 * handler instantiates the prefab and sets its identifier and authority id. FindEntity sees an
 * entity only after Register adds it, which is how the spawn observables turn the new identifier
 * back into an Entity. Dispose removes the same five handlers that OnInject adds, so the two must
 * be changed together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using Zenject;

public class EntityManager : IEntityManager_Internal, IDisposable
{
    //NOTE: these fields are Zenject dependencies and should not be initialized here (timing does not allow it)
    [Inject] private IInstanceProvider InstanceProvider;
    [Inject] private IResourceManager ResourceManager;
    [Inject] private INetworkMessageManager NetworkMessageManager;
    [Inject] private INetworking Networking;
    [Inject] private IUnityObjectManager UnityObjectManager;
    [Inject] private IUpdateManager UpdateManager;
    [Inject] IThrottledUpdateManager ThrottledUpdateManager;
    [Inject] private INetworkSerializer NetworkSerializer;
    [Inject] private IAudioManager AudioManager;
    [Inject] private IDesignDataManager DesignDataManager;
    /// <summary>
    /// Audio block played when an entity carrying an Actor component is destroyed. It is filled
    /// once in OnInject from design data.
    /// </summary>
    private string _creepDeathAudioBlockPath;
    [Inject] private IBatchManager BatchManager;
    [Inject] private IBattleState BattleState;
    [Inject] private IBattleGameState BattleGameState;
    [Inject] private IAuthentication Authentication;
    [Inject] private CurrentMatchParameters CurrentMatchParameters;

    //public properties
    public IEnumerable<Entity> Entities { get { return _entityByIdentifier.Values; } }

    //private members
    private Dictionary<UniqueIdentifier, Entity> _entityByIdentifier = new Dictionary<UniqueIdentifier, Entity>();
    private UniRx.CompositeDisposable _disposables = new UniRx.CompositeDisposable();

    

    //public methods
    public Entity FindEntity(UniqueIdentifier identifier)
    {
        // A null identifier and an unknown identifier both yield null.
        if (identifier != null)
        {
            Entity entity;
            if (_entityByIdentifier.TryGetValue(identifier, out entity))
            {
                return entity;
            }
        }

        return null;
    }
    public Entity FindEntity(ushort identifier)
    {
        // Wraps the raw 16-bit id so it can be matched against the keys stored by Register.
        return FindEntity(new UniqueIdentifier(identifier));
    }
    /// <summary>
    /// Bundles an EntityNetworkData header with the extra network data into one EntityParameters
    /// payload and publishes it on channel -3. Once publishing completes, it emits whatever
    /// FindEntity returns for the new identifier, which is null if nothing is registered under it.
    /// Nothing is sent until subscription, and each subscription spawns again with a fresh
    /// identifier.
    /// </summary>
    public IObservable<Entity> InstantiateNetwork(string prefabPath, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion), bool allowOverlap = false, string authorityId = null, params INetworkData[] networkDataArray)
    {
        return Observable.Create<Entity>(observer =>
        {
            CompositeDisposable disposables = new CompositeDisposable();

            UniqueIdentifier newEntityIdentifier = new UniqueIdentifier();

            // Slot 0 is reserved for the header, so with two extra items the array holds three:
            // the header first, then the items in the order they were given.
            INetworkData[] totalNetworkData = new INetworkData[networkDataArray.Length + 1];
            totalNetworkData[0] = new EntityNetworkData
            {
                Identifier = newEntityIdentifier._Data, // We must pass the same UniqueIdentifier when create instances of this Entity on each client!
                PrefabPath = prefabPath,
                Position = position,
                Rotation = rotation,
                AuthorityId = authorityId
            };
            int totalNetworkDataIndex = 1;
            foreach (var networkDataItem in networkDataArray)
            {
                totalNetworkData[totalNetworkDataIndex++] = networkDataItem;
            }
            EntityParameters entityParameters = new EntityParameters(totalNetworkData);

            //serialize and send to all clients
            byte[] data = entityParameters.ToBytes(NetworkSerializer);

            // Instantiate_InternalNetwork is subscribed to this same channel and rebuilds the
            // entity from these bytes.
            NetworkMessageManager.Publish(-3, data)
                .Subscribe(__ =>
                {
                    Entity entity = FindEntity(newEntityIdentifier);
                    observer.OnNext(entity);
                    observer.OnCompleted();
                }).AddTo(disposables);

            // Disposing this drops the publish subscription, so the observer receives nothing
            // afterwards.
            return disposables;
        });
    }
    /// <summary>
    /// Works like InstantiateNetwork, but sends only the header bytes from ToBytes and passes
    /// parameters alongside them to Instantiate_Internal, which hands them to Entity.Initialize.
    /// </summary>
    public IObservable<Entity> Instantiate(string prefabPath, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion), bool allowOverlap = false, string authorityId = null, System.Object parameters = null)
    {
        return Observable.Create<Entity>(observer =>
        {
            CompositeDisposable disposables = new CompositeDisposable();

            if (allowOverlap)
            {
                EntityManager _this = this;
                UniqueIdentifier newEntityIdentifier = new UniqueIdentifier();
                byte[] data = _this.ToBytes(newEntityIdentifier, prefabPath, position, rotation, authorityId);
                NetworkMessageManager.Publish("Entity.Instantiate_Internal", data, parameters).Subscribe(__ =>
                    {
                        Entity entity = _this.FindEntity(newEntityIdentifier);
                        observer.OnNext(entity);
                        observer.OnCompleted();
                    }).
                    AddTo(disposables);
            }
            else
            {
                // When CanSpawn reports the spot as blocked, the observable completes without
                // emitting, so subscribers must handle an empty completion.
                CanSpawn(allowOverlap, prefabPath, position).Subscribe(canSpawn =>
                {
                    if (!canSpawn)
                    {
                        observer.OnCompleted();
                        return;
                    }

                    EntityManager _this = this;
                    UniqueIdentifier newEntityIdentifier = new UniqueIdentifier();

                    byte[] data = _this.ToBytes(newEntityIdentifier, prefabPath, position, rotation, authorityId);
                    NetworkMessageManager.Publish("Entity.Instantiate_Internal", data, parameters).Subscribe(__ =>
                    {
                        Entity entity = _this.FindEntity(newEntityIdentifier);
                        observer.OnNext(entity);
                        observer.OnCompleted();
                    }).AddTo(disposables);
                }).AddTo(disposables);
            }

            return disposables;
        });
    }

    /// <summary>
    /// Loads the prefab asynchronously and tests a box for overlapping colliders at the spawn
    /// point. The box is the prefab's child collider bounds shifted to the position: bounds centred
    /// at (0,1,0) with extents (1,1,1), spawned at (5,0,5), test a box centred at (5,1,5) that
    /// reaches one unit each way. Triggers are ignored and terrain colliders never block, so only
    /// other solid colliders give false. A non-GameObject asset makes the observable fail with
    /// FileNotFoundException.
    /// </summary>
    private IObservable<bool> CanSpawn(bool allowOverlap, string prefabPath, Vector3 position)
    {
        if (allowOverlap)
        {
            return Observable.Just(true);
        }
        return ResourceManager.LoadAssetAsync(prefabPath).Select(asset =>
        {
            GameObject prefab = asset as GameObject;
            if (prefab == null)
            {
                throw new FileNotFoundException("Failed load prefab: " + prefabPath);
            }
            Bounds bounds = prefab.transform.GetColliderBoundsOfChildren();
            Collider[] colliders = Physics.OverlapBox(position + bounds.center, bounds.extents, Quaternion.identity, prefab.GetCollisionMask(-1), QueryTriggerInteraction.Ignore);
            if (colliders.Where(c => !(c is TerrainCollider)).Any())
            {
                return false;
            }
            return true;
        });
    }
    /// <summary>
    /// Handler for "Entity.Instantiate_Internal". It decodes the header, loads the prefab
    /// synchronously, and rejects assets that are not GameObjects or lack an Entity component
    /// before anything is instantiated.
    /// </summary>
    private void Instantiate_Internal(byte[] data, object parameters)
    {
        string prefabPath;
        Vector3 position;
        Quaternion rotation;
        UniqueIdentifier identifier;
        string authorityId;
        this.FromBytes(data, out identifier, out prefabPath, out position, out rotation, out authorityId);

        UnityEngine.Object asset = ResourceManager.LoadAsset(prefabPath);
        GameObject prefab = asset as GameObject;
        if (prefab == null)
        {
            throw new FileNotFoundException("Failed load prefab: " + prefabPath);
        }

        if (prefab.GetComponent<Entity>() == null)
        {
            throw new InvalidCastException("Prefab is not Entity: " + prefab.name);
        }

        GameObject entityObject = UnityObjectManager.Instantiate(asset, position, rotation);
        Entity entity = entityObject.GetComponent<Entity>();
        // Identifier and authority id are set before Initialize, so the entity already carries
        // them when it initializes.
        entity.Identifier = identifier;
        entity.AuthorityId = authorityId;

        entity.Initialize(parameters);
    }
    /// <summary>
    /// Handler for channel -3. It decodes into an empty EntityParameters and reads the header from
    /// it; unlike Instantiate_Internal, it passes the whole EntityParameters to Initialize, so the
    /// extra network data reaches the entity.
    /// </summary>
    private void Instantiate_InternalNetwork(byte[] data)
    {
        var entityParameters = (EntityParameters)new EntityParameters(new INetworkData[0]).FromBytes(NetworkSerializer, data);

        var prefabPath = entityParameters.EntityNetworkData.PrefabPath;
        var position = entityParameters.EntityNetworkData.Position;
        var rotation = entityParameters.EntityNetworkData.Rotation;
        var identifier = new UniqueIdentifier(entityParameters.EntityNetworkData.Identifier);
        var authorityId = entityParameters.EntityNetworkData.AuthorityId;

        UnityEngine.Object asset = ResourceManager.LoadAsset(prefabPath);
        GameObject prefab = asset as GameObject;
        if (prefab == null)
        {
            throw new FileNotFoundException("Failed load prefab: " + prefabPath);
        }

        if (prefab.GetComponent<Entity>() == null)
        {
            throw new InvalidCastException("Prefab is not Entity: " + prefab.name);
        }

        GameObject entityObject = UnityObjectManager.Instantiate(asset, position, rotation);
        Entity entity = entityObject.GetComponent<Entity>();
        entity.Identifier = identifier;
        entity.AuthorityId = authorityId;

        entity.Initialize(entityParameters);
    }
    /// <summary>
    /// A null or uninitialized entity counts as already destroyed and returns early, with a warning
    /// outside single-player matches. A despawn is recorded with the batch manager only when the
    /// entity has authority; passing send as false skips that record.
    /// </summary>
    public void Destroy(IEntity entity, bool send = true)
    {
        if (entity.IsNull() || !entity.Initialized)
        {
            if (!CurrentMatchParameters.SinglePlayer) {
                Debug.LogWarning("Entity has already been destroyed!");
            }
            return;
        }

        MonoBehaviour monoBehaviour = entity as MonoBehaviour;
        // The death sound plays only for objects that carry an Actor component.
        if (!monoBehaviour.transform.GetComponent<Actor>().IsNull())
        {
            AudioManager.PlaySFX(_creepDeathAudioBlockPath, monoBehaviour.gameObject, 1.0f);
        }

        if (entity.HasAuthority && send)
        {
            BatchManager.RecordDespawn(entity.Identifier);
        }

        UnityObjectManager.Destroy((entity as Entity).gameObject);
    }
    /// <summary>
    /// Handler for channel -1, where data holds an identifier; unknown, null or uninitialized
    /// entities are ignored. It plays the same death sound as Destroy but never records a despawn.
    /// </summary>
    private void Destroy_Internal(byte[] data)
    {
        var identifier = new UniqueIdentifier(data);
        Entity entity;
        if (!_entityByIdentifier.TryGetValue(identifier, out entity) || entity == null)
            return;

        if (!entity.Initialized)
            return;

        MonoBehaviour monoBehaviour = entity as MonoBehaviour;
        if (!monoBehaviour.transform.GetComponent<Actor>().IsNull()) {
            AudioManager.PlaySFX(_creepDeathAudioBlockPath, monoBehaviour.gameObject, 1.0f);
        }

        UnityObjectManager.Destroy(entity.gameObject);
    }

    /// <summary>
    /// Duplicate identifiers are ignored, so the first entity registered under an id stays until
    /// Unregister removes it.
    /// </summary>
    public void Register(Entity entity)
    {
        if (!_entityByIdentifier.ContainsKey(entity.Identifier))
        {
            _entityByIdentifier.Add(entity.Identifier, entity);
        }
    }
    public void Unregister(Entity entity)
    {
        // Removing an id that is not present does nothing.
        _entityByIdentifier.Remove(entity.Identifier);
    }
    /// <summary>
    /// Sent on "Entity.Message"; Receive looks the sender up by identifier and passes message and
    /// args to its HandleEntityMessage.
    /// </summary>
    public void Publish(Entity sender, string message, object[] args)
    {
        NetworkMessageManager.Publish("Entity.Message", sender.Identifier, message, args).Subscribe();
    }
    /// <summary>
    /// Frames data behind an 8-byte little-endian header that ReceiveData reads back: opcode in
    /// bytes 0-3, sender id in bytes 4-5, payload length in bytes 6-7. For opCode 258, id 0x1234
    /// and 300 bytes of data, the header is 02 01 00 00 34 12 2C 01, followed by the data. The
    /// length field holds only the low 16 bits of data.Length.
    /// </summary>
    public void Publish(Entity sender, int opCode, byte[] data)
    {
        byte[] sendData = new byte[8 + data.Length];
        Array.Copy(data, 0, sendData, 8, data.Length);

        sendData[0] = (byte)(opCode & 0x000000ff);
        sendData[1] = (byte)((opCode & 0x0000ff00) >> 8);
        sendData[2] = (byte)((opCode & 0x00ff0000) >> 16);
        sendData[3] = (byte)((opCode & 0xff000000) >> 24);

        ushort identifier = sender.Identifier._Data;
        sendData[4] = (byte)(identifier & 0x00ff);
        sendData[5] = (byte)((identifier & 0xff00) >> 8);

        sendData[6] = (byte)(data.Length & 0x00ff);
        sendData[7] = (byte)((data.Length & 0xff00) >> 8);

        NetworkMessageManager.Publish(-2, sendData).Subscribe();
    }
    /// <summary>
    /// Mirrors the subscriptions made in OnInject; the null check covers a field that was never
    /// injected.
    /// </summary>
    public void Dispose()
    {
        if (NetworkMessageManager != null)
        {
            NetworkMessageManager.Unsubscribe(-1, Functional.Lambda<byte[]>(Destroy_Internal));
            NetworkMessageManager.Unsubscribe("Entity.Instantiate_Internal", Functional.Lambda<byte[], object>(Instantiate_Internal));
            NetworkMessageManager.Unsubscribe("Entity.Message", Functional.Lambda<UniqueIdentifier, string, object[]>(Receive));
            NetworkMessageManager.Unsubscribe(-3, Functional.Lambda<byte[]>(Instantiate_InternalNetwork));
            NetworkMessageManager.Unsubscribe(-2, ReceiveData);
        }
        _disposables.Dispose();
    }

    //private methods
    [System.Diagnostics.Conditional("ENABLE_LogUnableToSendMessage")]
    private void LogUnableToSendMessage(UniqueIdentifier identifier, string message)
    {
        // Runs only in builds that define ENABLE_LogUnableToSendMessage; otherwise the Conditional
        // attribute strips every call.
        Debug.LogWarning("unable to send message to entity [id: " + identifier + "], message: " + message);
    }
    [System.Diagnostics.Conditional("ENABLE_LogUnableToSendMessage")]
    private void ShowLog()
    {
    }

    /// <summary>
    /// Messages for identifiers not in the registry are dropped silently.
    /// </summary>
    private void Receive(UniqueIdentifier identifier, string message, object[] args)
    {
        Entity entity;
        if (!_entityByIdentifier.TryGetValue(identifier, out entity))
        {
            return;
        }

        entity.HandleEntityMessage(message, args);
    }
    /// <summary>
    /// Reverses the framing in Publish(Entity, int, byte[]). It drops frames shorter than the
    /// header, frames whose declared length exceeds the bytes after the header, and unknown ids,
    /// and it ignores bytes past the declared length. For 02 01 00 00 34 12 03 00 followed by five
    /// bytes, opCode is 258, the id is 0x1234, and only the first three payload bytes reach
    /// HandleEntityData.
    /// </summary>
    private void ReceiveData(byte[] bytes)
    {
        Entity entity = null;
        byte[] sendData = null;
        int opCode = 0;
        ushort identifier = 0;
        int dataLen = 0;

        if (bytes == null || bytes.Length < 8) {
            return;
        }

        opCode |= bytes[0];
        opCode |= (bytes[1]) << 8;
        opCode |= (bytes[2]) << 16;
        opCode |= (bytes[3]) << 24;

        identifier |= bytes[4];
        identifier |= (ushort)((bytes[5]) << 8);

        dataLen |= bytes[6];
        dataLen |= (bytes[7]) << 8;

        if (dataLen > bytes.Length - 8) {
            return;
        }

        var uniqueIdentifier = new UniqueIdentifier(identifier);

        if (!_entityByIdentifier.TryGetValue(uniqueIdentifier, out entity)) {
            return;
        }

        sendData = new byte[dataLen];
        for (int i = 0; i < dataLen; i++)
        {
            sendData[i] = bytes[i + 8];
        }

        entity.HandleEntityData(opCode, sendData);
    }

    //utility
    public bool HasAuthority
    {
        get
        {
            // Authority here means this peer is the host.
            return Networking.IsHost;
        }
    }

    /// <summary>
    /// Writes only the header fields; FromBytes reads the same fields back for
    /// Instantiate_Internal.
    /// </summary>
    private byte[] ToBytes(UniqueIdentifier identifier, string prefabPath, Vector3 position, Quaternion rotation, string authorityId)
    {
        var networkData = new EntityNetworkData
        {
            Identifier = identifier._Data,
            PrefabPath = prefabPath,
            Position = position,
            Rotation = rotation,
            AuthorityId = authorityId
        };
        return networkData.ToBytes(NetworkSerializer);
    }
    private void FromBytes(byte[] bytes, out UniqueIdentifier identifier, out string prefabPath, out Vector3 position, out Quaternion rotation, out string authorityId)
    {
        var networkData = (EntityNetworkData)new EntityNetworkData().FromBytes(NetworkSerializer, bytes);
        Debug.Log("<color='magenta'>FromBytes:</color> " + networkData);
        identifier = new UniqueIdentifier(networkData.Identifier);
        prefabPath = networkData.PrefabPath;
        position = networkData.Position;
        rotation = networkData.Rotation;
        authorityId = networkData.AuthorityId;
    }
    /// <summary>
    /// Compiled out unless DEBUG_LOG is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_LOG")]
    private void DebugLog(System.Object msg)
    {
        DebugEx.Log(msg);
    }

    //zenject
    [Inject]
    void OnInject()
    {
        // Zenject calls this after filling the [Inject] fields, so the message manager and design
        // data are ready here. Channels -1, -3 and -2 feed Destroy_Internal,
        // Instantiate_InternalNetwork and ReceiveData; the two string channels feed
        // Instantiate_Internal and Receive.
        NetworkMessageManager.Subscribe(-1, Functional.Lambda<byte[]>(Destroy_Internal));
        NetworkMessageManager.Subscribe("Entity.Instantiate_Internal", Functional.Lambda<byte[], object>(Instantiate_Internal));
        NetworkMessageManager.Subscribe("Entity.Message", Functional.Lambda<UniqueIdentifier, string, object[]>(Receive));
        NetworkMessageManager.Subscribe(-3, Functional.Lambda<byte[]>(Instantiate_InternalNetwork));
        NetworkMessageManager.Subscribe(-2, ReceiveData);

        // Read once here, so Destroy and Destroy_Internal keep using this value afterwards.
        _creepDeathAudioBlockPath = DesignDataManager.GetCachedValue<string>("UnitDeath.AudioBlockPath", "Audio/AudioBlocks/gen/gen_impactWood");
    }
}
