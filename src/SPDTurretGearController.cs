/*
 * Spins two gear transforms on a turret so they follow its yaw. On each update frame the turret's
 * world Y rotation is doubled and applied as a local X-axis rotation: positive on the left gear
 * and negative on the right. The gears are found by child path, and the path is chosen by the team
 * taken from the entity's initialization parameters. The per-frame callback is subscribed once on
 * injection and removed on despawn or destruction.
 */
using UnityEngine;
using Zenject;

[RequireComponent(typeof(EntityTeam))]
[RequireComponent(typeof(Entity))]
public class SPDTurretGearController : MonoBehaviour
{
  [SerializeField]
  private string _leftGearTeamAFindPath;

  [SerializeField]
  private string _leftGearTeamBFindPath;

  [SerializeField]
  private string _rightGearTeamAFindPath;

  [SerializeField]
  private string _rightGearTeamBFindPath;

  [Inject]
  private IUpdateManager UpdateManager;

  [Inject]
  private void OnInject()
  {
    UpdateManager.Subscribe(OnUpdate);
  }

  private void OnUpdate()
  {
    Vector3 rotation = transform.rotation.eulerAngles;

    if (LeftGear != null)
    {
      // Example: a yaw of 45 degrees turns the left gear to 90 degrees about X and the right gear
      // to -90, so the two gears turn in opposite directions.
      LeftGear.transform.localRotation = Quaternion.Euler(new Vector3(rotation.y * 2, 0f, 0f));
    }

    if (RightGear != null)
    {
      RightGear.transform.localRotation = Quaternion.Euler(new Vector3(-(rotation.y * 2), 0f, 0f));
    }
  }

  private string LeftGearPath
  {
    get { return _team == Team.TeamA ? _leftGearTeamAFindPath : _leftGearTeamBFindPath; }
  }

  private string RightGearPath
  {
    get { return _team == Team.TeamA ? _rightGearTeamAFindPath : _rightGearTeamBFindPath; }
  }

  private Transform LeftGear
  {
    get
    {
      // A failed Find leaves the field null, so the lookup is tried again on later frames until
      // the child is found.
      if (_leftGear == null)
      {
        _leftGear = transform.Find(LeftGearPath);
      }

      return _leftGear;
    }
  }

  private Transform RightGear
  {
    get
    {
      if (_rightGear == null)
      {
        _rightGear = transform.Find(RightGearPath);
      }

      return _rightGear;
    }
  }

  private void Awake()
  {
    Entity.OnInitialized += Initialize;
    Entity.OnDespawn += Despawn;
  }

  private void Initialize(object parameters)
  {
    _team = EntityParametersUtility.GetTeam(parameters);
  }

  private void Despawn()
  {
    if (UpdateManager != null)
    {
      UpdateManager.Unsubscribe(OnUpdate);
    }
  }

  private void OnDestroy()
  {
    Despawn();
  }

  private Transform _leftGear;
  private Transform _rightGear;
  private Team _team;

  private IEntity Entity
  {
    get { return GetComponent<IEntity>(); }
  }
}
