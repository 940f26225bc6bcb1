// Stand-in for the GameSparks SDK's GSData and GSRequestData (GameSparks.Core): a JSON object held as a dictionary
// (objects as dictionaries, arrays as lists, numbers as long or double), with the typed getters the game calls;
// JSON text that is not an object (such as "null") gives an empty one.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameSparks.Core
{
    public class GSData
    {
        public GSData(IDictionary<string, object> data)
        {
            BaseData = data;
        }

        public IDictionary<string, object> BaseData { get; private set; }

        public string JSON
        {
            get { return JsonConvert.SerializeObject(BaseData); }
        }

        public bool ContainsKey(string name)
        {
            return BaseData.ContainsKey(name);
        }

        public string GetString(string name)
        {
            object value;
            return BaseData.TryGetValue(name, out value) ? value as string : null;
        }

        public int? GetInt(string name)
        {
            object value;
            return BaseData.TryGetValue(name, out value) && (value is long || value is double) ? Convert.ToInt32(value) : (int?)null;
        }

        public GSData GetGSData(string name)
        {
            object value;
            return BaseData.TryGetValue(name, out value) && value is IDictionary<string, object>
                ? new GSData((IDictionary<string, object>)value)
                : null;
        }

        /// <summary>
        /// GetBoolean is internal in this stub, while the SDK's GSData lets any caller use it.
        /// </summary>
        internal bool? GetBoolean(string name)
        {
            object value;
            return BaseData.TryGetValue(name, out value) && value is bool ? (bool)value : (bool?)null;
        }

        /// <summary>
        /// GetGSDataList is internal here too, unlike the SDK's public method. In this stub, a
        /// missing key or a value that is not a list gives an empty list, and list items that are
        /// not JSON objects are dropped.
        /// </summary>
        internal List<GSData> GetGSDataList(string name)
        {
            object value;
            var list = BaseData.TryGetValue(name, out value) ? value as List<object> : null;
            return list == null ? new List<GSData>() : list.OfType<IDictionary<string, object>>().Select(d => new GSData(d)).ToList();
        }

        internal static IDictionary<string, object> Parse(string json)
        {
            var token = JToken.Parse(json);
            return token.Type == JTokenType.Object ? (IDictionary<string, object>)FromToken(token) : new Dictionary<string, object>();
        }

        internal static object FromToken(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    return ((JObject)token).Properties().ToDictionary(p => p.Name, p => FromToken(p.Value));
                case JTokenType.Array:
                    return token.Select(FromToken).ToList();
                case JTokenType.Integer:
                    return token.Value<long>();
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                case JTokenType.String:
                    return token.Value<string>();
                default:
                    return null;
            }
        }
    }

    public class GSRequestData : GSData
    {
        public GSRequestData(IDictionary<string, object> data) : base(data)
        {
        }

        public GSRequestData(string json) : base(Parse(json))
        {
        }
    }
}
