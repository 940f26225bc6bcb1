// .NET 3.5, which the game targets, has Action delegates of up to four parameters; Functional,
// IEntityExtensions and INetworkMessageManagerExtensions also take five and six.
namespace System
{
    public delegate void Action<T1, T2, T3, T4, T5>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5);

    public delegate void Action<T1, T2, T3, T4, T5, T6>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6);
}
