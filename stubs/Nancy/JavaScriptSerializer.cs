// Stand-in for Nancy's JSON reader (Nancy.Json.JavaScriptSerializer): hands on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace Nancy.Json
{
    public class JavaScriptSerializer
    {
        /// <summary>
        /// An object or dynamic result is a JObject, indexed by name.
        /// </summary>
        public T Deserialize<T>(string input)
        {
            return JsonConvert.DeserializeObject<T>(input);
        }
    }
}
