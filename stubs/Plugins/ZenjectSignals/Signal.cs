// Stand-in for Zenject 5's signals, which Zenject 8 lacks: a signal class derives from Signal<TDerived>, a container
// declares it with DeclareSignal<T>() (one instance, injectable there and in its sub-containers), Fire() tells every
// subscriber of AsObservable.
using UniRx;

namespace Zenject
{
    public abstract class Signal<TDerived> where TDerived : Signal<TDerived>
    {
        readonly Subject<Unit> _stream = new Subject<Unit>();

        public IObservable<Unit> AsObservable
        {
            get { return _stream; }
        }

        public void Fire()
        {
            _stream.OnNext(Unit.Default);
        }
    }

    public static class SignalExtensions
    {
        public static void DeclareSignal<T>(this DiContainer container) where T : Signal<T>
        {
            container.Bind<T>().AsSingle();
        }
    }
}
