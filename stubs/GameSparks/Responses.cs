// Stand-in for the GameSparks SDK responses (GameSparks.Api.Responses): read-only views of the server's answer.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    /// <summary>
    /// A response has errors when the answer holds an "error" object; cloud code results are
    /// under "scriptData".
    /// </summary>
    public class GSTypedResponse
    {
        internal GSData data = new GSData();

        public GSData Errors { get { return data.GetGSData("error"); } }

        public bool HasErrors { get { return Errors != null; } }

        public GSData ScriptData { get { return data.GetGSData("scriptData"); } }

        public string JSONString { get { return JsonSerializer.Serialize(data.BaseData); } }
    }

    public class AuthenticationResponse : GSTypedResponse { }

    public class LogEventResponse : GSTypedResponse { }

    public class AnalyticsResponse : GSTypedResponse { }

    public class ConsumeVirtualGoodResponse : GSTypedResponse { }

    public class AccountDetailsResponse : GSTypedResponse
    {
        public string UserId { get { return data.GetString("userId"); } }

        public GSData Currencies { get { return data.GetGSData("currencies"); } }

        public GSData VirtualGoods { get { return data.GetGSData("virtualGoods"); } }
    }

    public class BuyVirtualGoodResponse : GSTypedResponse
    {
        public class _Boughtitem
        {
            private readonly GSData item;

            internal _Boughtitem(GSData item)
            {
                this.item = item;
            }

            public string ShortCode { get { return item.GetString("shortCode"); } }
        }

        public GSEnumerable<_Boughtitem> BoughtItems
        {
            get
            {
                List<object> items = data.BaseData.ContainsKey("boughtItems") ? (List<object>)data.BaseData["boughtItems"] : new List<object>();
                return new GSEnumerable<_Boughtitem>(items.Select(item => new _Boughtitem(new GSData((IDictionary<string, object>)item))));
            }
        }
    }
}
