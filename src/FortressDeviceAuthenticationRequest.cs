/*
 * Makes GameSparks device authentication use a GUID kept in PlayerPrefs instead of the default
 * device id, so the id stays the same across sessions on this install.
 */
using UnityEngine;
using System;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using System.Collections.Generic;


public class FortressDeviceAuthenticationRequest : DeviceAuthenticationRequest
{
    private static string DEVICE_ID_KEY = "customDeviceId";

    public FortressDeviceAuthenticationRequest() : base()
    {
        var deviceId = getDeviceId();
        var d = (Dictionary<string, object>)JSONData;
        // Removing first avoids the duplicate-key exception that Dictionary.Add throws.
        d.Remove("deviceId");
        d.Add("deviceId", deviceId);
    }

    private static string getDeviceId() {
		string deviceId;
		if(!PlayerPrefs.HasKey(DEVICE_ID_KEY)) 
		{
            deviceId = Guid.NewGuid().ToString();
			PlayerPrefs.SetString(DEVICE_ID_KEY, deviceId);
			PlayerPrefs.Save();
		}
		else {
			deviceId = PlayerPrefs.GetString(DEVICE_ID_KEY);
		}
		return deviceId;
	}
}
