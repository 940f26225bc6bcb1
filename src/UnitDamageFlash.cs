/*
 * Makes a unit flash when hit by animating a "_FlashValue" shader property on its mesh and
 * particle materials. Start gathers the materials once, and Initialize resets their values on each
 * spawn. Flash starts one eased stream per material. Despawn stops the running streams, and
 * OnDestroy destroys the collected material instances.
 */
using Zenject;
using GameSparks.Core;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using UniRx;

public class UnitDamageFlash : MonoBehaviour, IUnitDamageFlash {

    /// <summary>
    /// Wraps one material. The constructor sets the property to 1 at once, so particle materials
    /// have to be reset to 0 afterwards, as Start and Initialize do.
    /// </summary>
    private  class MaterialFlash {
        public Material mat;
        public MaterialFlash(Material material)
        {
            mat = material;
            SetFlashValue(1.0f);
        }
        public void SetFlashValue(float value) {
            // A material whose shader lacks the property is kept in the list but never changed.
            if (mat.HasProperty("_FlashValue"))
            {
                mat.SetFloat("_FlashValue", value);
            }
        }
        
    }
    [Inject(Id = "FromComponent")]
    IEntity Entity;

    readonly List<MaterialFlash> mats = new List<MaterialFlash>();
    readonly List<MaterialFlash> particleMats = new List<MaterialFlash>();

    CompositeDisposable _disposables = new CompositeDisposable();

    [Inject]
    private void OnInject()
    {
        Entity.OnInitialized += Initialize;
        Entity.OnDespawn += Despawn;
    }

	void Start () {
        SetMaterial();
        foreach (MaterialFlash mat in particleMats)
        {
            mat.SetFlashValue(0);
        }
	}

    private void Initialize(object parameters) {
        foreach (MaterialFlash mat in mats)
        {
            mat.SetFlashValue(1);
        }

        foreach (MaterialFlash particleMat in particleMats)
        {
            particleMat.SetFlashValue(0);
        }
    }

    public void Flash()
    {
        foreach (MaterialFlash mat in mats)
        { 
            // Each material gets its own stream in _disposables, so hits that overlap run several
            // streams writing the same property at the same time.
            Easing.ObservableEase(Easing.Function.Linear, 0.15f, 7f, 1f).Do(mat.SetFlashValue).AsUnitObservable().Subscribe().AddTo(_disposables);
        }

        foreach (MaterialFlash mat in particleMats)
        {
            Easing.ObservableEase(Easing.Function.Linear, 0.2f, 1f, 0f).Do(mat.SetFlashValue).AsUnitObservable().Subscribe().AddTo(_disposables); ;
        }
    }

    private void SetMaterial()
    {
        var materials = GetComponentsInChildren<Renderer>().Where(r => r is MeshRenderer || r is SkinnedMeshRenderer);
        foreach (Renderer render in materials)
        {
            // The object with this name is left out of the flash; UnitGhostEffects also handles it
            // separately.
            if(render.gameObject.name != "gen_shadowblob_01_mdl")
                foreach (Material mat in render.materials)
                mats.Add(new MaterialFlash(mat));
        }

        // Renderer.material and Renderer.materials hand out per-renderer material instances, which
        // is why OnDestroy destroys them.
        ParticleSystemRenderer[] particles = GetComponentsInChildren<ParticleSystemRenderer>();
        foreach (ParticleSystemRenderer part in particles)
        {
            particleMats.Add(new MaterialFlash(part.material));
        }
    }

    private void OnDestroy()
    {
        foreach (MaterialFlash mat in mats)
        {
            Destroy(mat.mat);
        }
        foreach (MaterialFlash mat in particleMats)
        {
            Destroy(mat.mat);
        }
    }

    private void Despawn() {
        if (_disposables != null) {
			// Clear disposes the running flashes but keeps the composite usable, so a flash triggered
			// after a respawn on the same instance still plays.
			_disposables.Clear();
		}
    }
}
