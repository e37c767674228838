/*
 * Exercises the Gecko helpers against the engine's types: GeckoDownloader's start, finish and
 * timeout events, cache clearing, MiriRexPromptService's answers under two configuration files,
 * print progress and logging, the PDF response observer, frame lookup, path joining, Lazy and
 * Tuple. Events driven by a Windows Forms timer only fire while messages are pumped, so the timing
 * tests wait through PumpUntil. The prompt test runs in an application domain of its own because
 * the configuration file is fixed per domain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Gecko;
using Gecko.DOM;
using Gecko.Net;
using Xunit;

public class GeckoTests
{
    /// <summary>
    /// Polls the condition and runs Application.DoEvents between polls so timer ticks on this
    /// thread are handled. It returns quietly at the deadline and leaves the failure to the asserts
    /// that follow.
    /// </summary>
    static void PumpUntil(System.Func<bool> done, int seconds)
    {
        var end = DateTime.Now.AddSeconds(seconds);
        while (!done() && DateTime.Now < end)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(20);
        }
    }

    [Fact]
    public void Download_FinishesWhenFileExists_TimesOutPastEndTime()
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "source.txt"), "data");
        var downloader = GeckoDownloader.Instance;
        var started = new List<string>();
        var finished = new List<string>();
        var timedOut = new List<string>();
        downloader.DownloadStarted += (s, e) => started.Add(e.Download.Name);
        downloader.DownloadFinished += (s, e) => finished.Add(e.Download.Name);
        downloader.DownloadTimeOut += (s, e) => timedOut.Add(e.Download.Name);

        // The source is missing, so SaveToDisk writes an empty late.txt.part and never delivers;
        // only the timeout can end this download.
        var stalled = new HelperAppLauncher(Path.Combine(dir, "missing.txt"));
        var downloads = new[]
        {
            new Download { Name = "ok", FileName = Path.Combine(dir, "ok.txt"), Launcher = new HelperAppLauncher(Path.Combine(dir, "source.txt")), EndTime = DateTime.Now.AddMinutes(1) },
            new Download { Name = "late", FileName = Path.Combine(dir, "late.txt"), Launcher = stalled, EndTime = DateTime.Now.AddSeconds(3) }
        };
        string msg = "";
        foreach (var download in downloads)
            Assert.True(downloader.DownloadFile(download, ref msg));
        // A download without a Launcher is refused: DownloadFile returns false and raises no
        // DownloadStarted, so started still holds just ok and late.
        Assert.False(downloader.DownloadFile(new Download { Name = "none", FileName = Path.Combine(dir, "none.txt") }, ref msg));
        Assert.Equal(new[] { "ok", "late" }, started);
        Assert.Equal(2, downloader.GetDownloadNum);

        // ok finishes within the 5 seconds, while late's EndTime, 3 seconds out, may not have
        // passed yet; its .part file is still there.
        PumpUntil(() => finished.Count > 0, 5);
        Assert.Equal(new[] { "ok" }, finished);
        Assert.Empty(timedOut);
        Assert.Equal(1, downloader.GetDownloadNum);
        Assert.True(File.Exists(Path.Combine(dir, "late.txt.part")));

        // When late passes its EndTime, the timeout has to cancel its launcher, delete the .part
        // file and drop it from the running count.
        PumpUntil(() => timedOut.Count > 0, 6);
        Assert.Equal(new[] { "late" }, timedOut);
        Assert.True(stalled.Canceled);
        Assert.False(File.Exists(Path.Combine(dir, "late.txt.part")));
        Assert.Equal(0, downloader.GetDownloadNum);
        // With no downloads left, the private _timer must be stopped; it is read by reflection
        // under that name, so renaming the field breaks this test.
        Assert.False(((Timer)typeof(GeckoDownloader).GetField("_timer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(downloader)).Enabled);
        Directory.Delete(dir, true);
    }

    [Fact]
    public void CacheStorageService_ClearsEngineCache()
    {
        // GetService2 returns the one CacheStorage registered for this contract ID, so
        // CacheStorageService.Clear has to empty these same entries.
        var cache = (CacheStorage)Xpcom.GetService2<nsICacheStorageService>("@mozilla.org/netwerk/cache-storage-service;1").Instance;
        cache.Entries.Add("http://localhost/page");
        CacheStorageService.Clear();
        Assert.Empty(cache.Entries);
    }

    /// <summary>
    /// Keeps the auth info handed to OnAuthAvailable, so the test can see whether the answer came
    /// and which object it was.
    /// </summary>
    class Callback : nsIAuthPromptCallback
    {
        public nsIAuthInformation Answer;
        public void OnAuthAvailable(nsISupports aContext, nsIAuthInformation aAuthInfo) { Answer = aAuthInfo; }
    }

    [Fact]
    public void PromptService_AnswersWithConfiguredCredentials_ElseHandsOnToBase()
    {
        // Tests.dll.config must supply the credentials expected here, and the async call answers
        // through the callback only after messages are pumped. none.config has none, so the sync
        // call returns False with three empty fields and the async call returns null.
        Assert.Equal("sync True CORP ana pw; async Cancelable, answered later CORP ana pw", Ask("Tests.dll.config"));
        Assert.Equal("sync False   ; async null", Ask("none.config"));
    }

    /// <summary>
    /// Asks in a domain of its own with the configuration file given (the plug-ins' URL encoding
    /// makes Mono read web settings instead in this one).
    /// </summary>
    static string Ask(string configurationFile)
    {
        // ConfigurationManager reads the configuration file of the current domain, so each file
        // needs a fresh domain. Unloading in finally drops it even when the callback throws.
        var domain = AppDomain.CreateDomain("prompt", null, new AppDomainSetup { ApplicationBase = Host.BaseDirectory, ConfigurationFile = Host.BaseDirectory + configurationFile });
        try
        {
            // DoCallBack runs the static AskForProxy inside the new domain, and the string result
            // comes back through the domain's data slot.
            domain.DoCallBack(AskForProxy);
            return (string)domain.GetData("result");
        }
        finally
        {
            AppDomain.Unload(domain);
        }
    }

    static void AskForProxy()
    {
        var service = new MiriRexPromptService();
        var auth = new AuthInformation();
        bool check = false;
        string result = "sync " + service.PromptAuth(null, null, 0, auth, null, ref check) + " " + auth.Domain + " " + auth.Username + " " + auth.Password + "; async ";
        var later = new AuthInformation();
        var callback = new Callback();
        // A non-null cancelable means the service took the request and will call the callback.
        var cancelable = service.AsyncPromptAuth(null, callback, null, 0, later);
        if (cancelable != null)
        {
            // Records whether the callback was called before AsyncPromptAuth returned; the
            // expected text requires a later answer.
            result += cancelable.GetType().Name + (callback.Answer == null ? ", answered later " : ", answered at once ");
            // Waits until the callback receives this very AuthInformation, then reads what was
            // filled into it.
            PumpUntil(() => callback.Answer == later, 5);
            result += later.Domain + " " + later.Username + " " + later.Password;
        }
        else
            result += "null";
        AppDomain.CurrentDomain.SetData("result", result);
    }

    class Progress : PrintProgressListner
    {
        public int Completed;
        public Progress() { ProgressCompleted += (s, e) => Completed++; }
    }

    [Fact]
    public void PrintProgress_CompletesAtEndOnly()
    {
        var listener = new Progress();
        nsIWebProgressListener engine = listener;
        // With these values, 50 of 200 and 99 of 0 must not count as done, while 100 of 100 and
        // 201 of 200 must, so completion needs a nonzero maximum that the current value reaches.
        engine.OnProgressChange(null, null, 0, 0, 50, 200);
        engine.OnProgressChange(null, null, 0, 0, 99, 0);
        Assert.Equal(0, listener.Completed);
        engine.OnProgressChange(null, null, 0, 0, 100, 100);
        engine.OnProgressChange(null, null, 0, 0, 201, 200);
        Assert.Equal(2, listener.Completed);
    }

    [Fact]
    public void Printer_LogRaisesPrint()
    {
        string printed = null;
        EventHandler<Printer.PrintEventArgs> handler = (s, e) => printed = e.Message;
        // Print is a static event, so the handler is removed again before asserting and does not
        // outlive this test.
        Printer.Print += handler;
        Printer.Log("page 1 printed");
        Printer.Print -= handler;
        Assert.Equal("page 1 printed", printed);
    }

    [Fact]
    public void RequestObserver_AllowsAnyOriginOnlyOnPdfResponse()
    {
        bool? loaded = null;
        var observer = new RequestObserver { PdfLoaded = ok => loaded = ok };
        var page = new HttpChannel();
        page.SetResponseHeader("Content-Type", "text/html", false);
        // An HTML response must leave the headers alone and must not call PdfLoaded, so loaded
        // stays null.
        observer.Observe(page, "http-on-examine-response", null);
        Assert.Null(page.GetResponseHeader("Access-Control-Allow-Origin"));
        Assert.Null(loaded);
        var pdf = new HttpChannel();
        pdf.SetResponseHeader("Content-Type", "application/pdf", false);
        // A PDF response gets Access-Control-Allow-Origin set to * and PdfLoaded called with true.
        observer.Observe(pdf, "http-on-examine-response", null);
        Assert.Equal("*", pdf.GetResponseHeader("Access-Control-Allow-Origin"));
        Assert.True(loaded);
    }

    [Fact]
    public void FindByName_FindsFrameOrNull()
    {
        var frames = new List<GeckoFrameElement> { new GeckoFrameElement { Name = "menu" }, new GeckoFrameElement { Name = "main" } };
        // FindByName returns the frame whose Name matches, and null when none does.
        Assert.Same(frames[1], frames.FindByName("main"));
        Assert.Null(frames.FindByName("footer"));
        var iframes = new List<GeckoIFrameElement> { new GeckoIFrameElement { Name = "ad" } };
        Assert.Same(iframes[0], iframes.FindByName<object>("ad"));
    }

    [Fact]
    public void MyFun_CombineJoinsWithBackslashes()
    {
        // Parts are joined with backslashes whatever the platform; no parts give an empty string.
        Assert.Equal("C:\\data\\file.txt", MyFun.Combine("C:", "data", "file.txt"));
        Assert.Equal("", MyFun.Combine());
    }

    [Fact]
    public void Lazy_BuildsOnce_TupleShowsKey()
    {
        int built = 0;
        // The factory must not run until Value is first read, and it runs once however often Value
        // is read.
        var lazy = new Gecko.Lazy<string>(() => { built++; return "value"; });
        Assert.Equal(0, built);
        Assert.Equal("value", lazy.Value);
        Assert.Equal("value", lazy.Value);
        Assert.Equal(1, built);
        Assert.Equal("key", new Gecko.Tuple<string, int>("key", 1).ToString());
        // A default Tuple prints as an empty string.
        Assert.Equal("", new Gecko.Tuple<string, int>().ToString());
    }
}
