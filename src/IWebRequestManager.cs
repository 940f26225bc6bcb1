using UniRx;

/// <summary>
/// Downloads text files from the web.
/// </summary>
public interface IWebRequestManager
{
	IObservable<string> DownloadFileAsObservable(string url);
}
