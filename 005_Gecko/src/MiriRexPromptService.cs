/*
 * Answers Gecko authentication prompts from credentials held by a configuration singleton, or
 * defers to the base prompt service when none are stored. The synchronous path fills domain,
 * username and password at once; the asynchronous path fills them on a timer tick about a second
 * later, then invokes the callback.
 */
namespace Gecko
{
    using System;
    using System.Windows.Forms;

    public class MiriRexPromptService : PromptService, nsIAuthPrompt, nsIAuthPrompt2
    {
        /// <summary>
        /// Cancel handle from AsyncPromptAuth; stopping its timer before the tick keeps the
        /// callback from running.
        /// </summary>
        public class Cancelable : nsICancelable
        {
            int cancelReason;
            internal Timer timer;
            public int Reason {
                get
                {
                    return cancelReason;
                }
                set
                {
                    cancelReason = value;
                }
            }


            public void Cancel(int aReason)
            {
                Reason = aReason;
                // Null when the object was not built by AsyncPromptAuth.
                if (timer != null)
                    timer.Stop();
            }
        }

        /// <summary>
        /// Returns true without any UI whenever stored credentials exist.
        /// </summary>
        public new bool PromptAuth(nsIDOMWindow aParent, nsIChannel aChannel, UInt32 level, nsIAuthInformation authInfo, string checkboxLabel, ref bool aCheckValue)
        {
            var cp = MiriRexGeckoUtil.Util.ConfigProxy.GetInstance();
            if (cp.haveCredentials()) {
              nsString.Set(authInfo.SetDomainAttribute, cp.getDominio());
              nsString.Set(authInfo.SetUsernameAttribute, cp.getUsuario());
              nsString.Set(authInfo.SetPasswordAttribute, cp.getSenha());
                return true;
            } else {
 	            return base.PromptAuth(aChannel, level, authInfo);
            }
        }

		public override nsICancelable AsyncPromptAuth(nsIChannel aChannel, nsIAuthPromptCallback aCallback, nsISupports aContext, UInt32 level, nsIAuthInformation authInfo)
		{
			var username = nsString.Get(authInfo.GetUsernameAttribute);
			var password = nsString.Get(authInfo.GetPasswordAttribute);
			var realm    = nsString.Get(authInfo.GetRealmAttribute);
			
            var cp = MiriRexGeckoUtil.Util.ConfigProxy.GetInstance();
			if (cp.haveCredentials()) {
				// A Windows Forms timer raises Tick on the UI message loop, so the callback always
				// arrives after this method returns.
				Timer t = new Timer();
				t.Interval = 1000;
				t.Start();
				t.Tick += delegate(object s, EventArgs e) {
              		nsString.Set(authInfo.SetDomainAttribute,   cp.getDominio());
              		nsString.Set(authInfo.SetUsernameAttribute, cp.getUsuario());
              		nsString.Set(authInfo.SetPasswordAttribute, cp.getSenha());
					aCallback.OnAuthAvailable(aContext, authInfo);
					// Stopping on the first tick makes the timer fire once.
					t.Stop();
				};
				
				Cancelable c = new Cancelable();
				c.timer = t;
				return c;
			} else {
				return base.AsyncPromptAuth(aChannel, aCallback, aContext, level, authInfo);
			}
		}
	}
}
