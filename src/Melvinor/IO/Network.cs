using System.Net;

namespace Melvinor.IO
{
    /// <summary>The program's web requests: they name the program (UserAgent) and give the body as the server sends it.</summary>
    public static class Network
    {
        public static string UserAgent { get; set; }

        public static WebResponse GetResponse(string url)
        {
            WebRequest wr = WebRequest.Create(url);
            HttpWebRequest http = wr as HttpWebRequest;
            if (http != null)
                http.UserAgent = UserAgent;
            return wr.GetResponse();
        }
    }
}
