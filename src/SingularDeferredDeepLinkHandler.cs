/// <summary>
/// Contract for a callback that receives a deferred deep link as a string.
/// </summary>
public interface SingularDeferredDeepLinkHandler
{
    void OnDeferredDeepLink(string deepLink);
}
