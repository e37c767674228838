// Part of the stand-in for the Gecko browser wrapper library: HTTP channels, the observer that the
// engine tells of each response, and the authentication prompt.
using System.Collections.Generic;

namespace Gecko.Net
{
    /// <summary>An HTTP request and its response headers.</summary>
    public class HttpChannel : nsIChannel
    {
        readonly Dictionary<string, string> responseHeaders = new Dictionary<string, string>();

        public string GetResponseHeader(string header)
        {
            return responseHeaders.TryGetValue(header, out var value) ? value : null;
        }

        public void SetResponseHeader(string header, string value, bool merge)
        {
            if (merge && responseHeaders.ContainsKey(header))
                value = responseHeaders[header] + ", " + value;
            responseHeaders[header] = value;
        }
    }
}

namespace Gecko.Observers
{
    public abstract class BaseHttpRequestResponseObserver
    {
        /// <summary>The engine calls this for each HTTP event; a response goes to Response.</summary>
        public void Observe(nsISupports aSubject, string aTopic, string aData)
        {
            if (aTopic == "http-on-examine-response")
                Response((Net.HttpChannel)aSubject);
        }

        protected virtual void Response(Net.HttpChannel channel) { }
    }
}

namespace Gecko
{
    public interface nsIAuthInformation : nsISupports
    {
        void GetUsernameAttribute(nsAString aUsername);
        void SetUsernameAttribute(nsAString aUsername);
        void GetPasswordAttribute(nsAString aPassword);
        void SetPasswordAttribute(nsAString aPassword);
        void GetRealmAttribute(nsAString aRealm);
        void SetDomainAttribute(nsAString aDomain);
    }

    public interface nsIAuthPromptCallback : nsISupports
    {
        void OnAuthAvailable(nsISupports aContext, nsIAuthInformation aAuthInfo);
    }

    public interface nsIAuthPrompt : nsISupports { }

    public interface nsIAuthPrompt2 : nsISupports
    {
        bool PromptAuth(nsIChannel aChannel, uint level, nsIAuthInformation authInfo);
        nsICancelable AsyncPromptAuth(nsIChannel aChannel, nsIAuthPromptCallback aCallback, nsISupports aContext, uint level, nsIAuthInformation authInfo);
    }

    /// <summary>What a server asks for and what the prompt fills in.</summary>
    public class AuthInformation : nsIAuthInformation
    {
        public string Realm, Domain, Username, Password;
        public void GetUsernameAttribute(nsAString aUsername) { aUsername.SetData(Username); }
        public void SetUsernameAttribute(nsAString aUsername) { Username = aUsername.ToString(); }
        public void GetPasswordAttribute(nsAString aPassword) { aPassword.SetData(Password); }
        public void SetPasswordAttribute(nsAString aPassword) { Password = aPassword.ToString(); }
        public void GetRealmAttribute(nsAString aRealm) { aRealm.SetData(Realm); }
        public void SetDomainAttribute(nsAString aDomain) { Domain = aDomain.ToString(); }
    }

    /// <summary>
    /// The engine's own prompts ask the user; with nobody to ask, this stand-in answers as a
    /// prompt that was dismissed: nothing is filled in.
    /// </summary>
    public class PromptService
    {
        public bool PromptAuth(nsIChannel aChannel, uint level, nsIAuthInformation authInfo)
        {
            return false;
        }

        public virtual nsICancelable AsyncPromptAuth(nsIChannel aChannel, nsIAuthPromptCallback aCallback, nsISupports aContext, uint level, nsIAuthInformation authInfo)
        {
            return null;
        }
    }
}
