/*
 * Scrolls a tread texture horizontally each frame, in proportion to the parent unit animator's
 * current velocity. It uses a per-renderer material copy taken in Start and destroyed on teardown.
 */
using System;
using UnityEngine;
using GameSparks.Api;
using GameSparks.Api.Responses;
using Zenject;

public class TreadAnimation : MonoBehaviour
{
    private UnitAnimator _unitAnimator;
    private float offset;

    [Inject]
    private IUpdateManager UpdateManager;

    [SerializeField]
    private int _materialIndex = 1;

    [SerializeField]
    private float _speedMultiplier = 1;

    private Material mat;

    void Start()
    {
        mat = GetComponent<SkinnedMeshRenderer>().materials[_materialIndex];
        UpdateManager.Subscribe(OnUpdate);
    }

    private UnitAnimator UnitAnimator
    {
        get
        {
            return _unitAnimator ?? (_unitAnimator = GetComponentInParent<UnitAnimator>());
        }
    }

    void OnUpdate()
    {
        offset += UnitAnimator.GetCurrentVelocity * Time.deltaTime * _speedMultiplier;
        // Wrapping keeps the offset in [0, 1). For example, 0.95 plus 0.1 becomes 0.05, so the
        // value never grows without bound.
        offset = Mathf.Repeat(offset, 1.0f);

        mat.SetTextureOffset ("_MainTex", new Vector2(offset, 0));
    }

    void OnDestroy()
    {
        if (UpdateManager != null)
            UpdateManager.Unsubscribe(OnUpdate);

        // Reading materials gives per-renderer instances, so they are destroyed along with this
        // object.
        foreach (var material in GetComponent<SkinnedMeshRenderer>().materials)
        {
            Destroy(material);
        }
    }
}
