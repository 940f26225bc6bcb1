/*
 * Syncs an entity's heading, planar velocity and position through three-byte messages published
 * with id 2. The side with authority polls its data source each update. It publishes velocity when
 * heading or velocity changes, and position once movement stops. ReceiveTransformSync decodes
 * either message kind, using the high bit of the first byte, and writes it into the data source.
 * Large position corrections are eased in by OnReceiveUpdate. Initialize resets all history when
 * the entity initializes, and Despawn removes the update callback.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(Entity))]
public class EntityTransformSync : MonoBehaviour
{
    /// <summary>
    /// The _prev fields hold the values last published; the _prevprev fields hold the velocity
    /// published before that.
    /// </summary>
    float _prevRotation = 0;
    float _prevPositionX = 0;
    float _prevPositionZ = 0;
    float _prevVelocityX;
    float _prevVelocityZ;
    float _prevprevVelocityX;
    float _prevprevVelocityZ;

    /// <summary>
    /// Last decoded values from the most recent incoming message.
    /// </summary>
    float _receiveRotation = 0;
    float _receiveVelocityX = 0;
    float _receiveVelocityZ = 0;
    float _receivePositionX = 0;
    float _receivePositionZ = 0;

    //Variables for sync
    float _interpTargetX = 0;
    float _interpTargetZ = 0;
    /// <summary>
    /// Each axis is set when a received position lies 0.5 or more away; it is cleared once
    /// OnReceiveUpdate reaches the target.
    /// </summary>
    bool _interpOnX = false;
    bool _interpOnZ = false;

    [Inject(Id = "FromComponent")]
    IEntityTransformSyncDataSource DataSource;
    [Inject(Id = "FromComponent")]
    IEntity Entity;

    [Inject]
    IUpdateManager UpdateManager;
    [Inject]
    IThreadManager ThreadManager;
    [Inject]
    IBattleGameState BattleGameState;

    /// <summary>
    /// Velocity history is seeded with 1 and 2 so the first send update always sees a change: a
    /// still entity gives 0 − 1 = −1, publishes zero velocity, and on the next update prev 0 versus
    /// prevprev 1 triggers a position send.
    /// </summary>
    void Initialize(object parameters)
    {

        _prevRotation = 0;
        _prevPositionX = 0;
        _prevPositionZ = 0;
        _prevVelocityX = 1;
        _prevVelocityZ = 1;
        _prevprevVelocityX = 2;
        _prevprevVelocityZ = 2;
        _receiveRotation = 0;
        _receiveVelocityX = 0;
        _receiveVelocityZ = 0;
        _receivePositionX = 0;
        _receivePositionZ = 0;
        _interpTargetX = 0;
        _interpTargetZ = 0;
        _interpOnX = false;
        _interpOnZ = false;
    }


    /// <summary>
    /// Runs after injection because Entity must be set before its lifecycle events can be hooked.
    /// </summary>
    [Inject]
    void OnInject()
    {
        Entity.OnInitialized += Initialize;
        Entity.OnDespawn += Despawn;
    }

    /// <summary>
    /// Removes OnSendUpdate for an entity with authority and OnReceiveUpdate otherwise, so the
    /// removed callback matches the authority state.
    /// </summary>
    void Despawn()
    {
        if (UpdateManager != null)
        {
            if (Entity.HasAuthority)
            {
                UpdateManager.Unsubscribe(OnSendUpdate);
            }
            else
            {
                UpdateManager.Unsubscribe(OnReceiveUpdate);
            }
        }
    }
    void OnSendUpdate()
    {
        // Velocity is sent when heading moved more than 10 degrees from the last sent value or
        // either velocity component changed by more than 0.001.
        if ((Mathf.Abs(Mathf.DeltaAngle(DataSource.Rotation, _prevRotation)) > 10) 
            || ((DataSource.VelocityX - _prevVelocityX) > 0.001) 
            || ((DataSource.VelocityX - _prevVelocityX) < -0.001)
            || ((DataSource.VelocityZ - _prevVelocityZ) > 0.001)
            || ((DataSource.VelocityZ - _prevVelocityZ) < -0.001))
        {
            SendVelocity();
        }
        else if ((DataSource.VelocityX < 0.001 && DataSource.VelocityX > -0.001) && (DataSource.VelocityZ < 0.001 && DataSource.VelocityZ > -0.001))
        {
            if ((_prevVelocityX - _prevprevVelocityX) > 0.001 || (_prevVelocityX - _prevprevVelocityX) < -0.001
                || (_prevVelocityZ - _prevprevVelocityZ) > 0.001 || (_prevVelocityZ - _prevprevVelocityZ) < -0.001)
            {
                SendPosition();
            }
        }
    }

    /// <summary>
    /// Moves each flagged axis 8 units per second toward its target and snaps once within 0.5, e.g.
    /// from 0 to 3 at deltaTime 0.02 it steps 0.16 until 2.56 and then snaps to 3.
    /// </summary>
    void OnReceiveUpdate()
    {
        //LERP
        if (_interpOnX)
        {
            if ((_interpTargetX - DataSource.PositionX) >= 0.5f)
            {
                DataSource.PositionX = DataSource.PositionX + Time.deltaTime * 8;
            }
            else if ((DataSource.PositionX - _interpTargetX) >= 0.5f)
            {
                DataSource.PositionX = DataSource.PositionX - Time.deltaTime * 8;
            }
            else
            {
                _interpOnX = false;
                DataSource.PositionX = _interpTargetX;
            }
        }
        
        if (_interpOnZ)
        {
            if ((_interpTargetZ - DataSource.PositionZ) >= 0.5f)
            {
                DataSource.PositionZ = DataSource.PositionZ + Time.deltaTime * 8;
            }
            else if ((DataSource.PositionZ - _interpTargetZ) >= 0.5f)
            {
                DataSource.PositionZ = DataSource.PositionZ - Time.deltaTime * 8;
            }
            else
            {
                _interpOnZ = false;
                DataSource.PositionZ = _interpTargetZ;
            }
        }
    }

    /// <summary>
    /// Shifts the velocity history before overwriting it; OnSendUpdate's stopped check depends on
    /// that history.
    /// </summary>
    void SendVelocity()
    { 
        _prevprevVelocityX = _prevVelocityX;
        _prevprevVelocityZ = _prevVelocityZ;
        _prevRotation = DataSource.Rotation;
        _prevVelocityX = DataSource.VelocityX;
        _prevVelocityZ = DataSource.VelocityZ;
        // Example: rotation 100 gives int 35 with 0x80 set, so 163; velocity X 2 gives (2 + 10) ×
        // 12.5 = 150, which decodes back to 2.
        Entity.Publish(2, new byte[] {(byte)(((int)(_prevRotation/2.83f)) | 0x80), (byte)((_prevVelocityX + 10) * 12.5f), (byte)((_prevVelocityZ + 10) * 12.5f)});
    }

    /// <summary>
    /// Leaves the velocity history untouched and publishes without the 0x80 bit; position 10
    /// encodes as (65 × 2.318) → 150 and decodes to about 9.71.
    /// </summary>
    void SendPosition()
    {
        _prevRotation = DataSource.Rotation;
        _prevPositionX = DataSource.PositionX;
        _prevPositionZ = DataSource.PositionZ;
        Entity.Publish(2, new byte[] {(byte)((byte)(_prevRotation / 2.83f)), (byte)((_prevPositionX + 55) * 2.318f), (byte)((_prevPositionZ + 55) * 2.318f)});
    }

    /// <summary>
    /// The first byte's high bit selects the message kind: set for velocity, clear for position.
    /// </summary>
    void ReceiveTransformSync(byte[] bytes)
    {
        if ((bytes[0] & 0x80) != 0)
        {
            //Received Velocity Sync
            _receiveRotation = ((bytes[0] & 127) * 2.83f);
            _receiveVelocityX = ((float)bytes[1]) / 12.5f - 10;
            _receiveVelocityZ = ((float)bytes[2]) / 12.5f - 10;

            // Each field is written only when the decoded value differs from the current one.
            if (DataSource.Rotation != _receiveRotation)
            {
                DataSource.Rotation = _receiveRotation;
            }
            
            if (DataSource.VelocityX != _receiveVelocityX)
            {
                DataSource.VelocityX = _receiveVelocityX;
            }
            if (DataSource.VelocityZ != _receiveVelocityZ)
            {
                DataSource.VelocityZ = _receiveVelocityZ;
            }
        }
        else
        {
            //Received Position Sync
            _receiveRotation = bytes[0] * 2.83f;
            _receivePositionX = (float)bytes[1] / 2.318f - 55;
            _receivePositionZ = (float)bytes[2] / 2.318f - 55;
            // A position message implies a stopped entity, so velocity is zeroed alongside it.
            _receiveVelocityX = 0f;
            _receiveVelocityZ = 0f;

            if (DataSource.Rotation != _receiveRotation)
            {
                DataSource.Rotation = _receiveRotation;
            }

            if (DataSource.PositionX != _receivePositionX)
            {
				// Gaps of 0.5 or more are handed to OnReceiveUpdate to ease in; smaller ones are
				// applied at once.
				if(Mathf.Abs(DataSource.PositionX - _receivePositionX) >= 0.5f)
                {
                    _interpOnX = true;
                    _interpTargetX = _receivePositionX;
                }
                else
                {
                    DataSource.PositionX = _receivePositionX;
                }
            }

            if (DataSource.PositionZ != _receivePositionZ)
            {
                if (Mathf.Abs(DataSource.PositionZ - _receivePositionZ) >= 0.5f)
                {
                    _interpOnZ = true;
                    _interpTargetZ = _receivePositionZ;
                }
                else
                {
                    DataSource.PositionZ = _receivePositionZ;
                }
            }

            if (DataSource.VelocityX != _receiveVelocityX)
            {
                DataSource.VelocityX = _receiveVelocityX;
            }

            if (DataSource.VelocityZ != _receiveVelocityZ)
            {
                DataSource.VelocityZ = _receiveVelocityZ;
            }
        }
    }
}
