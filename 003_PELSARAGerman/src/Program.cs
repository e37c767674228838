/*
 * Seeds the system temp folder with German content files: each listed relative path found under
 * German\content in the working directory's parent is copied to the same relative path in temp,
 * creating folders as needed and leaving existing temp copies untouched.
 */
using System;
using System.IO;

namespace PELSARA.German
{
    class Program
    {
        static void Main(string[] args)
        {
            string[] filenames;
            string germanFilepath;
            string tempfile = string.Empty;
            
            filenames = new string[] {
                "freemium\\lego\\student_version_html\\dummy.lsp",
                "freemium\\lego\\teacher_version_html\\dummy.lsp"
            };

            string tempPath = Path.GetTempPath();
            // Depends on the launch directory: its parent is where German\content is looked up.
            string solutionDir = Directory.GetParent(Environment.CurrentDirectory).FullName;

            foreach (string filename in filenames)
            {
                tempfile = Path.Combine(tempPath, filename);
                // An existing temp copy is kept, since File.Copy below is called without
                // overwrite.
                if (!File.Exists(tempfile))
                {
                    germanFilepath = Path.Combine(solutionDir, "German", "content", filename);
                    if (File.Exists(germanFilepath))
                    {
                        if (!Directory.Exists(Path.GetDirectoryName(tempfile)))
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(tempfile));
                        }
                        File.Copy(germanFilepath, tempfile);
                    }
                }
            }
        }
    }
}
