/*
 * Runs the PELSARAGerman.exe program under mono as a separate process against a throwaway folder
 * tree, then checks what it copied into the temp folder. Each run sees the tree's solution/src
 * folder as its working folder and the tree's tmp folder as its temp folder.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

public class PELSARAGermanTests
{
    /// <summary>
    /// One run copies the student folder. A second run leaves an edited copy as it is, so existing
    /// files are not overwritten.
    /// </summary>
    [Fact]
    public void Copy_CopiesNamedContentOnce_SkipsMissingSource()
    {
        string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        string content = Path.Combine(root, "solution", "German", "content", "freemium", "lego");
        Directory.CreateDirectory(Path.Combine(content, "student_version_html"));
        Directory.CreateDirectory(Path.Combine(root, "solution", "src"));
        Directory.CreateDirectory(Path.Combine(root, "tmp"));
        File.WriteAllText(Path.Combine(content, "student_version_html", "dummy.lsp"), "student");

        Run(root);
        string copy = Path.Combine(root, "tmp", "freemium", "lego", "student_version_html", "dummy.lsp");
        Assert.Equal("student", File.ReadAllText(copy));
        // No teacher_version_html source exists, so no copy of it may appear.
        Assert.False(Directory.Exists(Path.Combine(root, "tmp", "freemium", "lego", "teacher_version_html")));

        File.WriteAllText(copy, "edited");
        Run(root);
        Assert.Equal("edited", File.ReadAllText(copy));
        Directory.Delete(root, true);
    }

    static void Run(string root)
    {
        var info = new ProcessStartInfo("mono", "\"" + Host.BaseDirectory + "PELSARAGerman.exe\"")
        {
            UseShellExecute = false,
            WorkingDirectory = Path.Combine(root, "solution", "src")
        };
        // Mono takes its temp folder from TMPDIR, which keeps the copies inside the throwaway
        // tree.
        info.EnvironmentVariables["TMPDIR"] = Path.Combine(root, "tmp");
        // Lets Mono resolve paths case-insensitively and with either separator.
        info.EnvironmentVariables["MONO_IOMAP"] = "all";
        using (var process = Process.Start(info))
        {
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
        }
    }
}
