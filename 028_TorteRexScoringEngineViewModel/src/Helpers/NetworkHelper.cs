/*
 * Finds this machine's IPv4 addresses through DNS and its public address through an external web
 * service.
 */
using TorteRex.ScoringEngine.Model;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static class NetworkHelper
{
    /// <summary>
    /// Returns the first address in the order DNS lists them, or an empty string when there is
    /// none.
    /// </summary>
    public static string GetLocalIPAddress()
    {
        var ipAddresses = GetLocalIPAddresses();

        if (ipAddresses.Count == 0)
        {
            return string.Empty;
        }

        return ipAddresses[0].ToString();
    }
    
    public static List<string> GetLocalIPAddresses()
    {
        var host = Dns.GetHostEntry(Dns.GetHostName());
        // Keeps only IPv4, non-loopback addresses; DNS lookup failures are not caught here.
        return host.AddressList
            .Where(x => x.AddressFamily == AddressFamily.InterNetwork)
            .Where(x => !IPAddress.IsLoopback(x))
            .Select(x => x.ToString()).ToList();
    }

    /// <summary>
    /// Any failure, such as no network, returns an empty string instead of throwing. A new client
    /// is created and disposed on each call, and ExpectContinue is off so no Expect: 100-continue
    /// header is sent.
    /// </summary>
    public static async Task<string> GetExternalIPAddressAsync()
    {
        try
        {
            using var httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.ExpectContinue = false;
            return await httpClient.GetStringAsync("https://api.ipify.org");
        }
        catch
        {
            return string.Empty;
        }
    }
}
