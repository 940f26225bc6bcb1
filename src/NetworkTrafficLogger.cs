/*
 * Records realtime network messages in memory and writes them to a CSV file on request. Each
 * AddTraffic call appends a row holding a millisecond timestamp, a host or client flag, an op-code
 * name, the ASCII byte size and the contents with commas removed. The console commands "traffic"
 * and "clearTraffic", subscribed on injection, write the file or empty the list.
 */
using UniRx;
using System.Collections.Generic;
using GameSparks.RT;
using System.Linq;
using System.Text;
using System;
using System.IO;
using UnityEngine;
using Zenject;

public class NetworkTrafficLogger : INetworkTrafficLogger
{
	private class TrafficData
	{
		public bool Host;
		public uint Time;
		public string Name;
		public int Size;
		public string Contents;
	}
	private const string kOutputPath = "network_traffic.csv";
	[Inject] GameSparksRTUnity RTSession;
	[Inject] SmartConsole SmartConsole;
	[Inject] INetworking Networking;
	private List<TrafficData> _trafficData = new List<TrafficData>();
	/// <summary>
	/// Op codes missing from this map get a bracketed name such as "[7]".
	/// </summary>
	private Dictionary<int, string> _trafficOpCodeToName = new Dictionary<int, string>()
    {
        {-3, "Instantiate"},
        {2, "Message"},
        {3, "MatchSync"},
        {4, "NotifyRealtime"},
        {5, "BattleResults"},
        {6, "Batch"}
    };
	private CompositeDisposable _disposables = new CompositeDisposable();

	public void AddTraffic(int opCode, string contents)
	{
		// A null PeerId counts as host, the same as peer id 1.
		_trafficData.Add(new TrafficData
		{
			Time = Now,
			Host = (RTSession.PeerId ?? 1) == 1,
			Name = TrafficOpCodeToName(opCode),
			Size = Encoding.ASCII.GetByteCount(contents.ToString()),
			Contents = ToCSVFriendlyString(contents)
		});
	}

	/// <summary>
	/// Size still measures contents, but the stored text is the description.
	/// </summary>
	public void AddTraffic(int opCode, string contents, string description)
	{
		_trafficData.Add(new TrafficData
		{
			Time = Now,
			Host = (RTSession.PeerId ?? 1) == 1,
			Name = TrafficOpCodeToName(opCode),
			Size = Encoding.ASCII.GetByteCount(contents.ToString()),
			Contents = ToCSVFriendlyString(description)
		});
	}

	public void OutputTraffic()
	{
		// Deleting first matters because OpenWrite does not truncate an existing file, so a
		// shorter output would otherwise leave old bytes at its end.
		if (File.Exists(kOutputPath))
		{
			File.Delete(kOutputPath);
		}
		var stream = File.OpenWrite(kOutputPath);
        var writer = new StreamWriter(stream);

        writer.Write(CSVOutput);

		Debug.Log ("Traffic file written to: " + kOutputPath);

		writer.Close ();
	}

	public void Dispose()
	{
		_disposables.Clear();
	}

	private string CSVOutput
	{
		get
		{
			// A header row comes first, followed by one newline-separated row per record in
			// insertion order.
			return "Time,Host,Name,Size,Contents\n" + string.Join("\n", _trafficData.Select(trafficData => string.Format("{0},{1},{2},{3},{4}", trafficData.Time, trafficData.Host ? "Host" : "Client", trafficData.Name, trafficData.Size, trafficData.Contents)).ToArray());
		}
	}

	[Inject]
	private void OnInject()
	{
		SmartConsole.ObserveCommand("traffic").Subscribe(_ => OutputTraffic()).AddTo(_disposables);
		SmartConsole.ObserveCommand("clearTraffic").Subscribe(_ => _trafficData.Clear()).AddTo(_disposables);
	}

	private string TrafficOpCodeToName(int opCode)
	{
        return _trafficOpCodeToName.TryGetValue(opCode,  string.Format("[{0}]", opCode));
	}
	private static string ToCSVFriendlyString(string lhs) {
		// Commas become spaces so the text stays in a single CSV column.
		return lhs.Replace(',', ' ');
	}
	private static uint Now {
		get {
			// Returns milliseconds since the Unix epoch in UTC, cast to uint.
			return (uint)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalMilliseconds;
		}
	}
}
