/*
 * A static, process-wide message channel where Log wraps the text in PrintEventArgs and raises
 * Print to every subscriber, with a null sender because there is no instance.
 */
using System;

namespace Gecko
{
    public class Printer
    {
        private static readonly object printLock = new object();
        private static EventHandler<PrintEventArgs> printEvent;

        public static event EventHandler<PrintEventArgs> Print
        {
            add
            {
                // Combining delegates is not atomic, so adds and removes share printLock with
                // OnPrint.
                lock (printLock)
                    printEvent += value;
            }
            remove
            {
                lock (printLock)
                    printEvent -= value;
            }
        }

        public class PrintEventArgs : EventArgs
        {
            public string Message;

            public PrintEventArgs(string message)
            {
                Message = message;
            }
        }

        public static void Log(string message)
        {
            OnPrint(new PrintEventArgs(message));
        }

        protected static void OnPrint(PrintEventArgs e)
        {
            EventHandler<PrintEventArgs> handler;

            // Copying the delegate under the lock means a concurrent remove cannot empty it
            // between the null check and the call.
            lock (printLock)
                handler = printEvent;

            if (handler != null)
            {
                handler(null, e);
            }
        }
    }
}
