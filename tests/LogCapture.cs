// What the game logs while a test runs (Application.logMessageReceived), for the jobs that answer in the log.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

sealed class LogCapture : IDisposable
{
    readonly List<string> _lines = new List<string>();

    public LogCapture() { Application.logMessageReceived += Add; }

    public bool Has(string text) { return _lines.Any(l => l.Contains(text)); }

    public void Dispose() { Application.logMessageReceived -= Add; }

    void Add(string message, string stack, LogType type) { _lines.Add(message); }
}
