// The short example of the Gecko classes: downloads a local file through GeckoDownloader with the
// stand-in engine's launcher, then answers a proxy's auth prompt through MiriRexPromptService.
using System;
using System.Windows.Forms;
using Gecko;

static class Program
{
    static void Main(string[] args)
    {
        // Exit code 2 means wrong usage and 1 a download that would not start, so a caller can
        // tell them apart.
        if (args.Length != 3)
        {
            Console.Error.WriteLine("usage: GeckoExample.exe <source file> <target file> <timeout seconds>");
            Environment.Exit(2);
        }
        var downloader = GeckoDownloader.Instance;
        downloader.DownloadStarted += (s, e) => Console.WriteLine("started: " + e.Download.FileName);
        // Both the finished and the timed-out handlers end the message loop started by
        // Application.Run below, which lets Main go on to the prompt.
        downloader.DownloadFinished += (s, e) => { Console.WriteLine("finished: " + e.Download.FileName); Application.ExitThread(); };
        downloader.DownloadTimeOut += (s, e) => { Console.WriteLine("timed out: " + e.Download.FileName); Application.ExitThread(); };
        // EndTime is the deadline: with a timeout argument of 30 the download times out 30 seconds
        // from now; double.Parse throws on text that is not a number.
        var download = new Download
        {
            FileName = System.IO.Path.GetFullPath(args[1]),
            Launcher = new HelperAppLauncher(args[0]),
            StartTime = DateTime.Now,
            EndTime = DateTime.Now.AddSeconds(double.Parse(args[2]))
        };
        string msg = "";
        if (!downloader.DownloadFile(download, ref msg))
        {
            Console.WriteLine("not started: " + msg);
            Environment.Exit(1);
        }
        // The downloader's events are raised from a Windows Forms timer, so they only arrive while
        // this loop pumps messages.
        Application.Run();

        var authInfo = new AuthInformation { Realm = "proxy" };
        bool remember = false;
        // The configuration file decides the answer: with credentials configured, PromptAuth
        // returns true and fills in Domain, Username and Password.
        if (new MiriRexPromptService().PromptAuth(null, null, 0, authInfo, null, ref remember))
            Console.WriteLine("proxy credentials: domain " + authInfo.Domain + ", user " + authInfo.Username + ", password " + authInfo.Password);
        else
            Console.WriteLine("no proxy credentials configured");
    }
}
