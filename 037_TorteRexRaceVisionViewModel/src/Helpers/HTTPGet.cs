using System.Net.Http;

namespace TorteRex.RaceVision.ViewModel.Helpers;

/// <summary>
/// A plain HTTP GET: Request fetches the address and keeps the reply's status and body.
/// </summary>
public class HTTPGet
{
    private static readonly HttpClient _httpClient = new HttpClient();

    public int StatusCode { get; private set; }

    public string ResponseBody { get; private set; }

    public void Request(string url)
    {
        using (HttpResponseMessage httpResponseMessage = _httpClient.GetAsync(url).GetAwaiter().GetResult())
        {
            this.StatusCode = (int)httpResponseMessage.StatusCode;
            this.ResponseBody = httpResponseMessage.Content.ReadAsStringAsync().GetAwaiter().GetResult();
        }
    }
}
