using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IVR.MiniJSON
{
    /// <summary>
    /// Reads JSON text into plain values: Dictionary&lt;string, object&gt;, List&lt;object&gt;,
    /// long, double, string, bool or null.
    /// </summary>
    public static class Json
    {
        /// <summary>
        /// The value of the text, or null when the text is null or not JSON.
        /// </summary>
        public static object Deserialize( string json )
        {
            if( null == json )
            {
                return null;
            }
            try
            {
                JsonTextReader reader = new JsonTextReader( new StringReader( json ) ) { DateParseHandling = DateParseHandling.None };
                return ToValue( JToken.Load( reader ) );
            }
            catch( JsonReaderException )
            {
                return null;
            }
        }

        private static object ToValue( JToken token )
        {
            switch( token.Type )
            {
            case JTokenType.Object:
                Dictionary<string, object> dict = new Dictionary<string, object>();
                foreach( JProperty property in ( ( JObject ) token ).Properties() )
                {
                    dict[ property.Name ] = ToValue( property.Value );
                }
                return dict;
            case JTokenType.Array:
                List<object> list = new List<object>();
                foreach( JToken item in token )
                {
                    list.Add( ToValue( item ) );
                }
                return list;
            default:
                return ( ( JValue ) token ).Value;
            }
        }
    }
}
