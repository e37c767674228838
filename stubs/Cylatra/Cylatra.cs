// Replacement for the host program's utility library (001 calls it Cylatra, 002 called it Lv):
// only the members that the plug-ins call, doing the real work. The library itself is not
// available.
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Cylatra
{
    public static class IO
    {
        /// <summary>Writes the text in the encoding given, without a byte order mark.</summary>
        public static void SaveFile(string path, string text, Encoding encoding)
        {
            File.WriteAllBytes(path, encoding.GetBytes(text));
        }
    }

    public static class Process
    {
        /// <summary>
        /// Starts the program with the arguments in the working folder (none when empty), waits for
        /// it and returns what it printed, decoded with the encoding given.
        /// </summary>
        public static string StartProcess(string fileName, string workingDirectory, string arguments, ProcessWindowStyle windowStyle, Encoding encoding)
        {
            var info = new ProcessStartInfo(fileName, arguments)
            {
                // A process's working folder is not mapped by the runtime, so its backslashes are.
                WorkingDirectory = workingDirectory.Replace('\\', Path.DirectorySeparatorChar),
                WindowStyle = windowStyle,
                CreateNoWindow = windowStyle == ProcessWindowStyle.Hidden,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                StandardOutputEncoding = encoding
            };
            using (var process = System.Diagnostics.Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}

namespace Cylatra.UI
{
    /// <summary>The small clickable button that opens a picker.</summary>
    public class Select : Control
    {
        public Select()
        {
            Cursor = Cursors.Hand;
        }
    }
}
