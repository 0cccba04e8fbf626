/*
 * Defines the contract for a login provider: read-only token, user id and authorization state,
 * plus five operations that each report a bool result through a callback.
 */
namespace Kakaogame.SDK.IDP
{
    internal interface IDProvider
    {
        string accessToken { get; }
        string userId { get; }
        bool isAuthorized { get; }

        void Initialize(System.Action<bool> callback);
        void Login(System.Action<bool> callback);
        void Logout(System.Action<bool> callback);
        void Unregister(System.Action<bool> callback);
        void Refresh(System.Action<bool> callback);
    }
}
