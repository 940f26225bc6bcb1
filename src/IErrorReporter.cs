/*
 * Reports an exception together with a user name and user id.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using GameSparks.Core;

public interface IErrorReporter
{
    void NotifyOfError(Exception error, string UserName, string UserId);
}
