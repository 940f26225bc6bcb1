/*
 * Declares an empty Zenject signal type that carries no data.
 */
using Zenject;

public class FrontEndReadySignal : Signal<FrontEndReadySignal>
{
}
