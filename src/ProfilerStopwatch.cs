/*
 * Times repeated runs of a code section and logs each run's elapsed ticks along with the average
 * over all runs so far.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;

public class ProfilerStopwatch
{
    private readonly Stopwatch _stopwatch = new Stopwatch();
    /// <summary>
    /// The GUID default is always replaced, because the only constructor assigns the given name.
    /// </summary>
    private readonly string _name = Guid.NewGuid().ToString();
    private readonly List<long> _ticks = new List<long>();

    public ProfilerStopwatch(string name)
    {
        _name = name;
    }

    public void Start()
    {
        _stopwatch.Reset();
        _stopwatch.Start();
    }

    public void Stop()
    {
        _stopwatch.Stop();
        _ticks.Add(_stopwatch.ElapsedTicks);
        // The average uses integer division: runs of 10 and 15 ticks log an average of 12.
        UnityEngine.Debug.LogFormat("Stopwatch [{0}]\tTicks [{1}]\tAverage [{2}]", _name, _stopwatch.ElapsedTicks, _ticks.Sum() / _ticks.Count);
    }
}
