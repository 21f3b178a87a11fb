/*
 * Looks up this machine's addresses. Local IPv4 addresses come from a DNS lookup of its own host
 * name, filtered to InterNetwork entries, and the external address is parsed from an HTTP response
 * body.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace TorteRex.RaceVision.ViewModel.Helpers;

public static class NetworkHelper
{
    //http://stackoverflow.com/questions/6803073/get-local-ip-address
    public static string GetLocalIPAddress()
    {
        // "?" is returned when the host entry lists no IPv4 address; otherwise the first IPv4
        // address in AddressList order is returned.
        var output = "?";
        var host = Dns.GetHostEntry(Dns.GetHostName());
        foreach (var ip in host.AddressList)
        {
            if (ip.AddressFamily == AddressFamily.InterNetwork)
            {
                return ip.ToString();
            }
        }

        return output;
    }

    //http://stackoverflow.com/questions/6803073/get-local-ip-address
    public static List<string> GetLocalIPAddresses()
    {
        var output = new List<string>();
        var host = Dns.GetHostEntry(Dns.GetHostName());
        foreach (var ip in host.AddressList)
        {
            if (ip.AddressFamily == AddressFamily.InterNetwork)
            {
                output.Add(ip.ToString());
            }
        }

        return output;
    }

    //http://stackoverflow.com/questions/3253701/get-public-external-ip-address
    public static string GetExternalIPAddress()
    {
        try
        {
            var request = new HTTPGet();
            request.Request("http://checkip.dyndns.org");
            // Takes the text after the first colon, drops one leading character and stops at the
            // next '<'. Any failure in the request or in this parsing returns an empty string.
            return request.ResponseBody.Split(':')[1].Substring(1).Split('<')[0];
        }
        catch
        {
            return string.Empty;
        }
    }
}
