using UnityEngine;
using UniRx;
using System;

public static class IDataFileManagerExtensions
{
    /// <summary>
    /// Each subscription fetches the file again, then emits its contents once and completes.
    /// </summary>
    public static IObservable<string> GetDataFile(this IDataFileManager @this, string filePath)
    {
        return Observable.Create<string>(observer =>
        {
            IObserver<string> localObserver = observer;

            // A callback that arrives after disposal is ignored, because disposal clears
            // localObserver.
            @this.GetDataFile(filePath, (file) =>
            {
                if (localObserver != null)
                {
                    observer.OnNext(file);
                }
                if (localObserver != null)
                {
                    observer.OnCompleted();
                }
            });

            // we weren't taking any of their request ids, ergo, we no
            // longer care about the response, and should discard it
            return Disposable.Create(() => { localObserver = null; });
        });
    }
}
