/// <summary>
/// isConnect is false when the server could not be reached; isError with errorMessage tells of a
/// refused request. An empty errorMessage means success.
/// </summary>
public class APIResponse
{
    public bool isConnect;
    public bool isError;
    public string errorMessage = string.Empty;
}
