/*
 * Asks the server for the online status of a list of players. The ids are wrapped in a RequestData
 * object, serialised to JSON and sent through GameSparksManager. The reply's result field is then
 * converted into a list of OnlineStatusData.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UniRx;
using UnityEngine;
using Zenject;
using Disposable = UniRx.Disposable;

public class OnlineStatusManager : IOnlineStatusManager
{
    public class RequestData
    {
        public List<string> list;
    }

    #region Dependencies

    [Inject] IGameSparksManager GameSparksManager;

    #endregion

    #region IOnlineStatusManager implementation

    public IObservable<List<OnlineStatusData>> GetPlayersOnlineStatus(List<string> playerIds)
    {
        var reqData = new RequestData()
        {
            list = playerIds
        };

        // Produces JSON of the form {"list":[...]}, which is sent as a single string parameter
        // named usersIds.
        var ids = JsonConvert.SerializeObject(reqData);
        var whenOnlineStatusList = GameSparksManager
            .SendRequest("OnlineStatusManager", "GetUsersOnlineStatus", "usersIds", ids)
            .Select(response =>
             {
                 var jo = JObject.Parse(response);
                 JToken jData;
                 // A reply without a result field throws inside Select, which surfaces as an error
                 // on the returned observable.
                 if(!jo.TryGetValue("result", out jData)){
                     throw new Exception("online status flaw");
                 }
                 return jData.ToObject<List<OnlineStatusData>>();
             });

        return whenOnlineStatusList;
    }

    #endregion
}
