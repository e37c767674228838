// Stand-in for the Gecko browser wrapper library and the browser engine behind it: only the types
// and members that 004_Gecko and 005_Gecko call, each doing the plain, observable thing that the
// engine would do. The library drives a browser engine that is not available here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Gecko
{
    public interface nsISupports { }
    public interface nsICancelable : nsISupports { void Cancel(int aReason); }
    public interface nsIRequest : nsISupports { }
    public interface nsIChannel : nsIRequest { }
    public interface nsIURI : nsISupports { }
    public interface nsIDOMWindow : nsISupports { }
    public interface nsIWebProgress : nsISupports { }
    public interface nsILocalFile : nsISupports { void InitWithPath(nsAString filePath); }
    public interface nsIHelperAppLauncher : nsICancelable { void SaveToDisk(nsILocalFile aNewFileLocation, bool aRememberThisPreference); }
    public interface nsICacheStorageService : nsISupports { void Clear(); }

    public interface nsIWebProgressListener : nsISupports
    {
        void OnStateChange(nsIWebProgress aWebProgress, nsIRequest aRequest, uint aStateFlags, int aStatus);
        void OnProgressChange(nsIWebProgress aWebProgress, nsIRequest aRequest, int aCurSelfProgress, int aMaxSelfProgress, int aCurTotalProgress, int aMaxTotalProgress);
        void OnLocationChange(nsIWebProgress aWebProgress, nsIRequest aRequest, nsIURI aLocation, uint aFlags);
        void OnStatusChange(nsIWebProgress aWebProgress, nsIRequest aRequest, int aStatus, string aMessage);
        void OnSecurityChange(nsIWebProgress aWebProgress, nsIRequest aRequest, uint aState);
    }

    /// <summary>A string that the engine reads or fills in.</summary>
    public class nsAString : IDisposable
    {
        string data;
        public nsAString(string value) { data = value; }
        public void SetData(string value) { data = value; }
        public override string ToString() { return data; }
        public void Dispose() { }
    }

    public static class nsString
    {
        public static string Get(Action<nsAString> getter)
        {
            using (var str = new nsAString(null))
            {
                getter(str);
                return str.ToString();
            }
        }

        public static void Set(Action<nsAString> setter, string value)
        {
            using (var str = new nsAString(value))
                setter(str);
        }
    }

    /// <summary>Makes the engine's components by contract ID; a service is made once.</summary>
    public static class Xpcom
    {
        static readonly Dictionary<string, object> services = new Dictionary<string, object>
        {
            { "@mozilla.org/netwerk/cache-storage-service;1", new CacheStorage() }
        };

        public static T CreateInstance<T>(string contractID)
        {
            if (contractID == "@mozilla.org/file/local;1")
                return (T)(object)new LocalFile();
            throw new COMException("No component for " + contractID);
        }

        public static Interop.ComPtr<T> GetService2<T>(string contractID) where T : class
        {
            if (!services.TryGetValue(contractID, out var service))
                throw new COMException("No service for " + contractID);
            return new Interop.ComPtr<T>((T)service);
        }
    }

    /// <summary>The engine's file object: a path.</summary>
    public class LocalFile : nsILocalFile
    {
        public string Path { get; private set; }
        public void InitWithPath(nsAString filePath) { Path = filePath.ToString(); }
    }

    /// <summary>The engine's cache: the addresses it holds, until cleared.</summary>
    public class CacheStorage : nsICacheStorageService
    {
        public readonly List<string> Entries = new List<string>();
        public void Clear() { Entries.Clear(); }
    }

    /// <summary>
    /// The engine's launcher for one download of a local file: SaveToDisk writes the data into
    /// "&lt;file&gt;.part" and renames it to the file; a source that is not there never delivers,
    /// so the ".part" file stays until the download is cancelled.
    /// </summary>
    public class HelperAppLauncher : nsIHelperAppLauncher
    {
        readonly string source;
        public bool Canceled { get; private set; }
        public HelperAppLauncher(string source) { this.source = source; }

        public void SaveToDisk(nsILocalFile aNewFileLocation, bool aRememberThisPreference)
        {
            string target = ((LocalFile)aNewFileLocation).Path;
            File.WriteAllBytes(target + ".part", new byte[0]);
            if (!File.Exists(source))
                return;
            File.Copy(source, target + ".part", true);
            File.Move(target + ".part", target);
        }

        public void Cancel(int aReason) { Canceled = true; }
    }
}

namespace Gecko.Interop
{
    public class ComPtr<T> where T : class
    {
        public ComPtr(T instance) { Instance = instance; }
        public T Instance { get; private set; }
    }
}

namespace Gecko.CustomMarshalers
{
    /// <summary>Named by marshalling attributes; no native call is made through this stand-in.</summary>
    public class WStringMarshaler { }
}

namespace Gecko.DOM
{
    public class GeckoFrameElement { public string Name { get; set; } }
    public class GeckoIFrameElement { public string Name { get; set; } }
}
