using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json.Linq;

namespace GoProMediaDownload.Classes
{
    public static class JsonExtensions
    {
        /// <summary>
        /// Every token named name, searched through the whole document.
        /// </summary>
        public static IEnumerable<JToken> FindTokens(this JContainer containerToken, string name)
        {
            return containerToken.Descendants().OfType<JProperty>().Where(p => p.Name == name).Select(p => p.Value);
        }
    }
}
