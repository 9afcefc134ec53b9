using System;

/// <summary>
/// Where the client runs and which server it talks to. The API address is a setting, ADUQ_API_URL;
/// by default it is the stand-in server on this machine.
/// </summary>
public static class NetworkConfig
{
    public enum RunEnvironment
    {
        Development,
        Staging,
        Production
    }

    public static RunEnvironment runEnvironment = RunEnvironment.Development;

    public static string apiUrl
    {
        get
        {
            string url = Environment.GetEnvironmentVariable("ADUQ_API_URL");
            return string.IsNullOrEmpty(url) ? "http://localhost:8080/" : url.TrimEnd('/') + "/";
        }
    }
}
