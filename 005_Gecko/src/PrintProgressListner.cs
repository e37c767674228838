/*
 * Implements the Gecko web progress listener so that only progress updates have any effect, while
 * the location, security, state and status callbacks do nothing. When an update reports a total
 * progress above its maximum, or exactly 100, the listener raises ProgressCompleted for its
 * subscribers. Nothing stops a later update from meeting that test again, so subscribers may see
 * the event more than once.
 */
using System;
using System.Runtime.InteropServices;
using Gecko.CustomMarshalers;

namespace Gecko
{

    public class PrintProgressListner : nsIWebProgressListener
    {
        public event PrintProgressEventHandler ProgressCompleted;

        public void OnLocationChange([MarshalAs(UnmanagedType.Interface)] nsIWebProgress aWebProgress,
            [MarshalAs(UnmanagedType.Interface)] nsIRequest aRequest, [MarshalAs(UnmanagedType.Interface)] nsIURI aLocation, uint aFlags)
        {
        }

        public void OnSecurityChange([MarshalAs(UnmanagedType.Interface)] nsIWebProgress aWebProgress,
            [MarshalAs(UnmanagedType.Interface)] nsIRequest aRequest, uint aState)
        {
        }

        public void OnStateChange([MarshalAs(UnmanagedType.Interface)] nsIWebProgress aWebProgress,
            [MarshalAs(UnmanagedType.Interface)] nsIRequest aRequest, uint aStateFlags, int aStatus)
        {
        }

        public void OnStatusChange([MarshalAs(UnmanagedType.Interface)] nsIWebProgress aWebProgress,
            [MarshalAs(UnmanagedType.Interface)] nsIRequest aRequest, int aStatus,
            [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Gecko.CustomMarshalers.WStringMarshaler")] string aMessage)
        {
        }

        void nsIWebProgressListener.OnProgressChange(nsIWebProgress aWebProgress, nsIRequest aRequest, int aCurSelfProgress, int aMaxSelfProgress, int aCurTotalProgress, int aMaxTotalProgress)
        {
            var cur = aCurTotalProgress;
            // A negative maximum is clamped to zero, and zero is then replaced by Int32.MaxValue,
            // so cur > max cannot fire when the total is unknown. For example, a max of -1 becomes
            // MaxValue, and only cur == 100 can then complete.
            var max = Math.Max(aMaxTotalProgress, 0);

            // Do not allow zero total progress.
            if (max == 0)
                max = Int32.MaxValue;

            // With max 200 and cur 100 this still fires, because a value of exactly 100 counts as
            // completion whatever the maximum is.
            if (cur > max || cur == 100)
            {
                OnProgressComplete(new EventArgs());
            }
        }

        protected virtual void OnProgressComplete(EventArgs e)
        {
            if (ProgressCompleted != null)
                ProgressCompleted(this, e);
        }
    }
}
