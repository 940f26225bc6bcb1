// Stand-in for the GameSparks SDK's GSTypedRequest and GSTypedResponse (GameSparks.Core): a request is its JSON
// object; Send hands it to GS and the callback gets the reply wrapped in the response type. A reply with an "error"
// object has errors; "scriptData" is the script data.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GameSparks.Core
{
    public abstract class GSTypedRequest<RequestType, ResponseType>
        where RequestType : GSTypedRequest<RequestType, ResponseType>
        where ResponseType : GSTypedResponse
    {
        protected GSTypedRequest(string requestClass)
        {
            JSONData = new Dictionary<string, object> { { "@class", requestClass } };
        }

        public IDictionary<string, object> JSONData { get; private set; }

        public string JSONString
        {
            get { return JsonConvert.SerializeObject(JSONData); }
        }

        public RequestType SetScriptData(GSRequestData scriptData)
        {
            return Set("scriptData", scriptData.BaseData);
        }

        public void Send(Action<ResponseType> callback)
        {
            GS.Send(JSONData, response =>
            {
                if (callback != null)
                {
                    callback((ResponseType)Activator.CreateInstance(typeof(ResponseType), response));
                }
            });
        }

        protected RequestType Set(string name, object value)
        {
            JSONData[name] = value;
            return (RequestType)this;
        }
    }

    public abstract class GSTypedResponse
    {
        protected GSTypedResponse(GSData response)
        {
            BaseData = response;
        }

        public GSData BaseData { get; private set; }

        public bool HasErrors
        {
            get { return BaseData.ContainsKey("error"); }
        }

        public GSData Errors
        {
            get { return BaseData.GetGSData("error"); }
        }

        public GSData ScriptData
        {
            get { return BaseData.GetGSData("scriptData"); }
        }

        public string JSONString
        {
            get { return BaseData.JSON; }
        }
    }
}
