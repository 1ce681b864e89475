/*
 * Fetches a client's server list over HTTP. ReadAddreses turns a client id into a link, or uses it
 * as-is if it contains a slash or backslash, and GetData downloads it. The result holds the body
 * on success, an error text on a failed status, and is null if anything throws.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

public static class GetAddresesClientId
{
    public static async Task<GetAddresesType> GetData(string fillLink)
    {
        try
        {
            var resp = await new HttpClient().GetAsync(fillLink);
            var content = await resp.Content.ReadAsStringAsync();

            if (resp.IsSuccessStatusCode)
            {
                return new GetAddresesType(){Content = content, Error = ""};
            }
            else
            {
                // The error reads as the reason phrase followed by the numeric status in
                // parentheses, e.g. Not Found(404).
                return new GetAddresesType(){Content = null, Error = resp.ReasonPhrase + "(" + ((int)resp.StatusCode) + ")"};
            }
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static async Task<GetAddresesType> ReadAddreses(string clientId)
    {
        try
        {
            var fillLink = "";

            if(clientId.Contains("\\") || clientId.Contains("/") ){
                fillLink = clientId;
            }else{
                var protocol = "https://";
                var staticUrl = "files.servers.example/mobile/app/servers/clients-id/";
                var staticFileName = "/servers-list";
                // The link is a fixed https prefix, then the id, then a fixed file-name suffix.
                fillLink = protocol + staticUrl + clientId + staticFileName;
            }
            var httpClient = new HttpClient();

            var content = await GetData(fillLink);

            return content;
        }
        catch (Exception)
        {
            return null;
        }
    }
}
