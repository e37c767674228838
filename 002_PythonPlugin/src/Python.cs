/*
 * Runs a user-chosen Python script as a plugin action. The variables picked in the configuration
 * are sent to the script as URL-encoded JSON, and values in its reply are written back into the
 * action's variables. CheckAction finds python.exe through the Path environment variable and
 * checks the Config JSON stored in PluginTag. DoAction picks the configured variables and hands
 * them to DoPyPlugin, which launches the interpreter, parses the reply and updates writable
 * variables by type. List variables travel as one string whose separator ListToString chooses, and
 * PythonExePath is shared with the configuration control, which also assigns it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using LitJson;
using LpAction;
using LpCore;
using LpSdk;
using LpSdk.Enum;

namespace PythonPlugin
{
    public class Python : IActionPlugin
    {
        string IActionPlugin.PluginName
        {
            get { return "Python插件"; }
        }

        bool IActionPlugin.SuportHTTP
        {
            get { return false; }
        }
        /// <summary>
        /// Full path of python.exe, or empty when none was found; both LoadPythonPath here and
        /// PythonUI when its control loads write it.
        /// </summary>
        public static string PythonExePath = "";
        /// <summary>
        /// Returns null when the action can run, otherwise the message for the first check that
        /// failed.
        /// </summary>
        string IActionPlugin.CheckAction(List<VariableInfo> varInfo, PluginAction plugin)
        {
            LoadPythonPath();

            if (PythonExePath == "") return "本机未安装Python环境或未配置Python 系统环境变量！";


            if (string.IsNullOrEmpty(plugin.PluginTag))
                return "请先完成Python插件配置";

            var config = JsonMapper.ToObject<Config>(plugin.PluginTag);
            // Scripts are looked up by name in the plugins directory, e.g. FileName "demo"
            // resolves to PluginsDir + "demo.py".
            var fileName = Common.PluginsDir + config.FileName + ".py";

            if (!File.Exists(fileName))
                return "找不到插件:" + fileName;
            // A configuration with no selected variables counts as incomplete.
            if (!(config.VarList.Count > 0))
                return "请先完成Python插件配置";

            return null;
        }

        UserControl IActionPlugin.CreateUI(PluginAction plugin)
        {
            return new PythonUI(plugin);
        }

        string IActionPlugin.DoAction(IDocument doc, List<VariableInfo> varInfo, PluginAction plugin)
        {

            var config = JsonMapper.ToObject<Config>(plugin.PluginTag);

            List<VariableInfo> pyVarList = new List<VariableInfo>();
            // Keeps the configured order; configured names that match no current variable are
            // silently skipped.
            foreach (var item in config.VarList)
            {
                var inf = varInfo.FirstOrDefault(u => u.VariableName == item);
                if (inf != null)
                {
                    pyVarList.Add(inf);
                }
            }
            // The full list goes in as well because any writable variable, not only the ones sent,
            // can be updated from the script's reply.
            DoPyPlugin(varInfo, pyVarList, Common.PluginsDir + config.FileName + ".py");


            var msg = "Python插件:" + config.FileName + "执行成功！";
            return msg;
        }


        static void DoPyPlugin(List<VariableInfo> varInfo, List<VariableInfo> setVarInfo, string pyfile)
        {
            var ht = new Hashtable();
            foreach (var v in setVarInfo)
            {
                // Only text, counter and list variables are sent; other types are left out, and a
                // name appearing twice makes Hashtable.Add throw.
                switch (v.VariableType)
                {
                    case VariableType.文本变量:
                        ht.Add(v.VariableName, v.VariableStr);
                        break;
                    case VariableType.计数器变量:
                        ht.Add(v.VariableName, v.VariableInt);
                        break;
                    case VariableType.列表变量:
                        var str = ListToString(v.VariableList);
                        ht.Add(v.VariableName, str);
                        break;
                }
            }

            var json = LitJson.JsonMapper.ToJson(ht);
            // URL-encoding turns quotes and spaces into escapes so the JSON stays one quoted
            // command-line argument.
            json = System.Web.HttpUtility.UrlEncode(json, Encoding.UTF8);
            string argument = string.Format("\"{0}\"", pyfile);
            string paramFile = null;
            // Past 30000 characters the payload is written to a temp file and the script gets that
            // file's path as its second argument instead, keeping the command line under the
            // Windows limit of 32767 characters.
            if (argument.Length + json.Length > 30000)
            {
                //write json data to file
                paramFile = Path.GetTempFileName();
                Cylatra.IO.SaveFile(paramFile, json, Encoding.UTF8);
                argument += " \"" + paramFile + "\"";
            }
            else
                argument += " \"" + json + "\"";


            try
            {
                // The returned text is treated as the script's JSON reply; an empty reply counts
                // as failure and the message shows the command that was run.
                json = Cylatra.Process.StartProcess(
                     Python.PythonExePath, "", argument,
                     ProcessWindowStyle.Hidden, Encoding.UTF8);
                if (json == "")
                {
                    throw new Exception("Python脚本错误" + PythonExePath + "\" " + argument);
                }
            }
            finally
            {
                //delete temp file
                try
                {
                    // Runs whether or not the script succeeded; a failed delete is ignored so it
                    // cannot replace the real outcome.
                    if (paramFile != null && File.Exists(paramFile))
                        File.Delete(paramFile);
                }
                catch { }
            }
            try
            {
                JsonData hashTable = JsonMapper.ToObject(json);

                // Read-only variables and names absent from the reply keep their values, so a
                // script may return only what it changed.
                foreach (VariableInfo variableInfo in varInfo)
                {
                    //variable read-only or not returned in the JSON
                    if (variableInfo.ReadOnly || !hashTable.Keys.Contains(variableInfo.VariableName))
                        continue;

                    JsonData obj = hashTable[variableInfo.VariableName];
                    if (obj != null)
                    {
                        switch (variableInfo.VariableType)
                        {
                            case VariableType.文本变量:
                                if (obj.IsString)
                                    variableInfo.VariableStr = obj.ToString();
                                else
                                {
                                    throw new Exception(string.Format(
                                        "文本变量{0}被Py处理成非文本类型", variableInfo.VariableName));
                                }
                                break;
                            case VariableType.计数器变量:
                                // JSON numbers that are not integers, e.g. 3.5, fail IsInt and
                                // raise the error below.
                                if (obj.IsInt)
                                    variableInfo.VariableInt = int.Parse(obj.ToString());
                                else
                                {
                                    throw new Exception(string.Format(
                                        "计数器变量{0}被Py处理成非数字类型", variableInfo.VariableName));
                                }
                                break;
                            case VariableType.列表变量:
                                // A list comes back as one string whose first character is the
                                // separator: "|a|b" splits on '|' into ["a","b"], and "" gives an
                                // empty list. Non-string values leave the list unchanged.
                                if (obj.IsString)
                                {
                                    var str = obj.ToString();
                                    if (str == "")
                                        variableInfo.VariableList = new List<string>();
                                    else
                                    {
                                        variableInfo.VariableList =
                                            str.Substring(1, str.Length - 1).Split(str[0]).ToList();
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while parsing or assigning, including the type errors above, is
                // replaced by a message carrying the script's raw output; only when there is no
                // output is the original exception rethrown.
                if (string.IsNullOrEmpty(json))
                {
                    throw ex;
                }
                throw new Exception("您使用的Python插件存在语法或其它问题:" + json.Trim());
            }
        }

        /// <summary>
        /// Joins items with the first candidate character found in none of them, prefixed by "^~"
        /// and that separator: ["a","b"] gives "^~|a|b", ["x|y"] gives "^~,x|y", and an empty list
        /// gives "^~|". Throws when every candidate occurs somewhere in the list.
        /// </summary>
        private static string ListToString(List<string> lst)
        {
            var arr = new char[]
            {
                '|', ',', ':', ';', '~', '@', '#', '$', '%', '^',
                '&', '*', '/', '<', '>', '.', '-', '+', ')', '('
                , '='
            };
            foreach (var c in arr)
            {
                var contained = false;
                foreach (var s in lst)
                {
                    if (s.Contains(c))
                    {
                        contained = true;
                        break;
                    }
                }
                if (!contained)
                {
                    return "^~" + c + string.Join(c.ToString(), lst);
                }
            }

            throw new Exception("列表变量解析成文本失败");
        }
        /// <summary>
        /// Checks Path entries containing "python" in any case for a python.exe; with several
        /// matches the last one wins, and when none exists PythonExePath keeps its earlier value.
        /// </summary>
        private static void LoadPythonPath()
        {
            var env = Environment.GetEnvironmentVariable("Path");
            var arr = env.Split(';');
            var lst = arr.ToList().Where(u => u.ToLower().Contains("python")).ToList();
            foreach (var p in lst)
            {
                var exe = p.TrimEnd('\\') + "\\python.exe";
                if (File.Exists(exe))
                {
                    PythonExePath = exe;
                }
            }
        }
    }
}
