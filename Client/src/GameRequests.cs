using System.IO;
using System.Net;
using System.Text;

namespace Client
{
  /// <summary>
  /// Requests to the game's HTTP API in the session of the game's tab, whose cookies MainForm copies in.
  /// </summary>
  public class GameRequests
  {
    public CookieContainer cookies = new CookieContainer();

    public string GetResponseHtml(string url)
    {
      var request = (HttpWebRequest)WebRequest.Create(url);
      request.CookieContainer = cookies;
      using (var response = request.GetResponse())
      using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
      {
        return reader.ReadToEnd();
      }
    }
  }
}
