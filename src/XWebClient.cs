using System.Net;

namespace CPaiMing {
    /// <summary>
    /// 查询用的WebClient
    /// </summary>
    public class XWebClient : WebClient {
    }
}
