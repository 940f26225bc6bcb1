/*
 * Exposes the static ProceduralMaterial members through the IProceduralMaterial interface,
 * forwarding each call and property access unchanged and keeping no state of its own.
 */
using UnityEngine;

public class DiProceduralMaterial : IProceduralMaterial {
  public DiProceduralMaterial () {
  }

	public void StopRebuilds () {
    ProceduralMaterial.StopRebuilds ();
  }

	public bool isSupported {
    get {
      return ProceduralMaterial.isSupported;
    }
  }

	public ProceduralProcessorUsage substanceProcessorUsage {
    get {
      return ProceduralMaterial.substanceProcessorUsage;
    }
    set {
      ProceduralMaterial.substanceProcessorUsage = value;
    }
  }
}
