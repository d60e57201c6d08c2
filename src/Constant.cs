/// <summary>
/// Exposes an access token string as a compile-time constant visible only inside this assembly.
/// </summary>
internal static class Constant
{
    // access token
    public const string access_token = "YOUR_ACCESS_TOKEN";
}
