// Stand-in for Mcl.Core (the maker's core library, not served by any registry): HTTP requests over HttpWebRequest.
using System;
using System.IO;
using System.Net;
using System.Text;
using Mcl.Core.Network.Interface;

namespace Mcl.Core.Network
{
    public enum Method
    {
        GET,
        POST,
    }

    /// <summary>
    /// 一次请求：resource 接在基地址后，本身是绝对地址时直接使用。
    /// </summary>
    public class NetRequest
    {
        public NetRequest(string resource, Method method)
        {
            Resource = resource;
            Method = method;
        }

        public string Resource { get; }

        public Method Method { get; }

        /// <summary>
        /// 超时（毫秒）。
        /// </summary>
        public int Timeout { get; set; } = 100000;

        /// <summary>
        /// 设置后由它读取响应体，Content 不再填写。
        /// </summary>
        public Action<Stream> ResponseWriter { get; set; }
    }

    public class NetClient
    {
        private readonly string baseUrl;

        public NetClient(string baseUrl)
        {
            this.baseUrl = baseUrl;
        }

        private Uri BuildUri(NetRequest request)
        {
            if (Uri.TryCreate(request.Resource, UriKind.Absolute, out var absolute) && (absolute.Scheme == Uri.UriSchemeHttp || absolute.Scheme == Uri.UriSchemeHttps))
            {
                return absolute;
            }
            return new Uri(baseUrl.TrimEnd('/') + "/" + (request.Resource ?? string.Empty).TrimStart('/'));
        }

        /// <summary>
        /// 发出请求；连接失败时 StatusCode 为 0，ErrorException 为该异常。
        /// </summary>
        public NetResponse Execute(NetRequest request)
        {
            var response = new NetResponse();
            try
            {
                var web = (HttpWebRequest)WebRequest.Create(BuildUri(request));
                web.Method = request.Method.ToString();
                web.Timeout = request.Timeout;
                web.ReadWriteTimeout = request.Timeout;
                HttpWebResponse http;
                try
                {
                    http = (HttpWebResponse)web.GetResponse();
                }
                catch (WebException e) when (e.Response is HttpWebResponse)
                {
                    http = (HttpWebResponse)e.Response;
                }

                using (http)
                using (var stream = http.GetResponseStream())
                {
                    response.StatusCode = http.StatusCode;
                    if (request.ResponseWriter != null)
                    {
                        request.ResponseWriter(stream);
                    }
                    else
                    {
                        using (var reader = new StreamReader(stream, Encoding.UTF8))
                        {
                            response.Content = reader.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                response.ErrorException = e;
            }
            return response;
        }
    }
}
