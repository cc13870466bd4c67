/*
 * Represents an OAuth2 login. Authenticate takes the client id, scope, authorize URI and redirect
 * URI, and the outcome is reported through three events.
 */
using System;

namespace SolveTro.SocialMedia
{
    public interface IOAuth2Service
    {
        event EventHandler<string> OnSuccess;
        event EventHandler<string> OnError;
        event EventHandler OnCancel;
        void Authenticate(string clientId, string scope, Uri authorizeUrl, Uri redirectUrl);
    }
}
