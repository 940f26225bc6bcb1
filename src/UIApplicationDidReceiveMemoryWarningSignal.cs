/*
 * Parameterless Zenject signal that ExceptionHandler fires when a memory warning arrives.
 */
using Zenject;

public class UIApplicationDidReceiveMemoryWarningSignal : Signal<UIApplicationDidReceiveMemoryWarningSignal>
{
}
