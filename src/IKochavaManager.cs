/*
 * Exposes a single read-only flag that tells whether the manager is ready.
 */
using Facebook.Unity;

public interface IKochavaManager
{
    bool IsReady { get; }
}
