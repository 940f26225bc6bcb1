/*
 * Creates ScriptableObject instances through IScriptableObject by class name, Type or generic
 * parameter, forwarding each request to Unity's static ScriptableObject.CreateInstance.
 */
using System;
using UnityEngine;

public class DiScriptableObject : IScriptableObject {
  public DiScriptableObject () {
  }

  public ScriptableObject CreateInstance (string className) {
    return ScriptableObject.CreateInstance (className);
  }

  public ScriptableObject CreateInstance (Type type) {
    return ScriptableObject.CreateInstance (type);
  }

  public T CreateInstance<T> () where T : ScriptableObject {
    return ScriptableObject.CreateInstance<T> ();
  }
}
