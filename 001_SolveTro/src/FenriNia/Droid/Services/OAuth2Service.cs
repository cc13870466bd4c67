// Stand-in for the Android OAuth2Service (Xamarin.Auth sign-in), missing from the first commit: it signs no one in.
using System;

using SolveTro.SocialMedia;

namespace FenriNia.Droid.Services
{
    public class OAuth2Service : IOAuth2Service
    {
        public event EventHandler<string> OnSuccess;
        public event EventHandler<string> OnError;
        public event EventHandler OnCancel;

        public void Authenticate(string clientId, string scope, Uri authorizeUrl, Uri redirectUrl)
        {
            OnError?.Invoke(this, "Sign-in with this account is not available.");
        }
    }
}
