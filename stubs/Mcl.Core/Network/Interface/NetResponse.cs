// Stand-in for Mcl.Core (the maker's core library, not served by any registry): the result of NetClient.Execute.
using System;
using System.Net;

namespace Mcl.Core.Network.Interface
{
    public class NetResponse
    {
        public HttpStatusCode StatusCode { get; set; }

        public string Content { get; set; }

        public Exception ErrorException { get; set; }
    }
}
