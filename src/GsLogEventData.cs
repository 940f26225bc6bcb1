/*
 * Bundles a controller name, message, result callback and parameters for one server call, with
 * retry enabled by default.
 */
using System;


public class GsLogEventData
{
    public string controller;
    public string message;
    public Action<bool, string> callback;
    public object[] dataParams;
    public bool retry;


    public GsLogEventData(string controller, string message, Action<bool, string> callback, params object[] dataParams)
    {
        this.controller = controller;
        this.message = message;
        this.callback = callback;
        this.dataParams = dataParams;
        this.retry = true;
    }
}
