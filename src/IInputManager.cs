/*
 * Binds actions to named buttons and unbinds them, and each call has a form scoped by input type.
 */
using UnityEngine;

public interface IInputManager {
    void Subscribe(string buttonName, System.Action action);
    void Subscribe(InputType inputType, string buttonName, System.Action action);
    void Unsubscribe(string buttonName, System.Action action);
    void Unsubscribe(InputType inputType, string buttonName, System.Action action);
}
