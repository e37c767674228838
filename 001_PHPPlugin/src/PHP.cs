/*
 * Runs a configured PHP script as an action step. CheckAction validates the JSON config kept in
 * the action's PluginTag. DoAction picks the configured variables from the context and hands them
 * to DoPHPPlugin. DoPHPPlugin serializes them to PHP serialized format, starts php.exe on
 * Interface.php with the script path and that payload, parses the serialized text the process
 * returns, and writes values back onto writable context variables. Lists travel as text whose
 * separator is chosen by ListToString so that it occurs in no item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Web;
using LpSdk;
using LitJson;
using LpCore;
using Cylatra;
using Cylatra.PHP;
 namespace PHPPlugin{ 
 public class PHP : LpSdk.IActionPlugin
{
#region 信息
    string IActionPlugin.PluginName
    {
        get { return "PHP插件"; }
    }

    bool IActionPlugin.SuportHTTP
    {
        get { return false; }
    }
#endregion
#region 检查
    /// <summary>
    /// Returns null when the step is ready, otherwise the first problem found, checked in this
    /// order: no config, script file missing under the plugins directory, or no variable names
    /// chosen.
    /// </summary>
    string IActionPlugin.CheckAction(List<VariableInfo> varInfo, LpAction.PluginAction plugin)
    {
        if (string.IsNullOrEmpty(plugin.PluginTag))
            return "请先完成PHP插件配置";
        Config cfg = JsonMapper.ToObject<Config>(plugin.PluginTag);
        // The path is the plugins directory plus the bare name with .php appended, e.g. name calc
        // gives PluginsDir + "calc.php"; DoAction builds the same path.
        string filePath = Common.PluginsDir + cfg.FileName + ".php";
        if (!File.Exists(filePath))
            return "找不到插件:" + filePath;
        if (cfg.VarList.Count == 0)
            return "请先完成PHP插件配置";
        
        return null;
    }
#endregion
#region 界面
    UserControl IActionPlugin.CreateUI(LpAction.PluginAction plugin)
    {
        return new PHPUI(plugin);
    }
#endregion
#region 执行    
    /// <summary>
    /// Assumes CheckAction passed. Configured names with no matching context variable are dropped
    /// without error, and the success text is returned only if DoPHPPlugin throws nothing.
    /// </summary>
    string IActionPlugin.DoAction(IDocument doc, List<VariableInfo> varInfo,LpAction.PluginAction plugin)
    {
        Config cfg = JsonMapper.ToObject<Config>(plugin.PluginTag);

        List<VariableInfo> phpVarList = new List<VariableInfo>();
        foreach (var item in cfg.VarList)
        {
            // If the context holds several variables of that name, the first match wins.
            VariableInfo v = varInfo.FirstOrDefault((VariableInfo u) => { return u.VariableName == item; });
            if (v != null)
            {
                phpVarList.Add(v);
            }
        }
        DoPHPPlugin(varInfo,phpVarList,Common.PluginsDir + cfg.FileName + ".php");
        string ret = "PHP插件:" + cfg.FileName + "执行成功！";
        return ret;
    }

    /// <summary>
    /// 调用PHP插件进行计算,并克隆变量到上下文内
    /// </summary>
    /// <param name="varInfo">全部变量</param>
    /// <param name="setVarInfo">传入PHP的变量</param>
    /// <param name="phpfile">PHP插件路径</param>
    static void DoPHPPlugin(List<VariableInfo> varInfo ,List<VariableInfo> setVarInfo, string phpfile)
    {
        // Hashtable.Add throws on a repeated key, so each name may appear only once in the
        // configured list. Variables of types other than the three below are left out.
        Hashtable ht = new Hashtable();
       
        foreach ( VariableInfo  va  in setVarInfo )
        {
            switch (va.VariableType)
            {
                case LpSdk.Enum.VariableType.String:
                    ht.Add(va.VariableName, va.VariableStr);
                    break;
                case LpSdk.Enum.VariableType.Number:
                    ht.Add(va.VariableName, va.VariableInt);
                    break;
                case LpSdk.Enum.VariableType.List:
                    // Lists are flattened to one string, e.g. [a, b] becomes "^~|a|b".
                    string lst = ListToString(va.VariableList);
                    ht.Add(va.VariableName, lst);
                    break;
                default:
                    break;
            }
        }

        string placedStr = System.Text.Encoding.UTF8.GetString(PHPSerializer.Serialize(ht, System.Text.Encoding.UTF8));
      
        ht.Clear();

        // php.exe, php.ini and Interface.php are taken from RunTime\PHP under the application base
        // directory. That directory is also the working directory, so the relative Interface.php
        // resolves there.
        string RunTimePHPDir = AppDomain.CurrentDomain.BaseDirectory + "RunTime\\PHP\\";
        // URL-encoding turns spaces, quotes and non-ASCII text into plain characters, so neither
        // value can break the quoted arguments.
        phpfile=HttpUtility.UrlEncode(phpfile ,System.Text.Encoding.UTF8);
        placedStr=HttpUtility.UrlEncode(placedStr ,System.Text.Encoding.UTF8);
        string args = "-c \"" + RunTimePHPDir + "php.ini\" \"Interface.php\" \"" + phpfile+"\"";
        string tmpFile = null;
        // A payload that would push the arguments past 30000 characters is written to a temp file,
        // and the file's path is passed instead. This keeps the command line below the Windows
        // length limit. The file holds the same URL-encoded text, and either way it is the
        // argument after the script path.
        if (args.Length + placedStr.Length > 30000)
        {
                tmpFile = System.IO.Path.GetTempFileName();
                Cylatra.IO.SaveFile(tmpFile, placedStr, System.Text.Encoding.UTF8);
                args += " \""  + tmpFile + "\"";
        }
        else
        {
            args += " \"" + placedStr + "\"";
        }
        try
        {
            // The process output replaces placedStr and is parsed below as serialized PHP data.
            placedStr = Cylatra.Process.StartProcess(RunTimePHPDir + "php.exe", RunTimePHPDir, args, ProcessWindowStyle.Hidden,System.Text.Encoding.UTF8);
        }
        finally
        {
            // The temp file is removed before parsing, also when the run fails; a failed delete is ignored.
            try
            {
                if (tmpFile != null && File.Exists(tmpFile))
                    File.Delete(tmpFile);
            }
            catch { }
        }
        try
        {
            // Malformed output or a result that is not a Hashtable throws and lands in the catch
            // below.
            Hashtable res = (Hashtable)PHPSerializer.UnSerialize(System.Text.Encoding.UTF8.GetBytes(placedStr ), System.Text.Encoding.UTF8);
            foreach (DictionaryEntry item in res)
            {

                string itemkey = item.Key.ToString();

                // Null values become an empty string.
                string val = "";
                if (item.Value !=null )
                {
                    val = item.Value.ToString();
                }

                // Only writable context variables are updated; returned keys with no such variable
                // are ignored.
                var va = varInfo.Find((VariableInfo a) =>
                {
                    return a.VariableName == itemkey && a.ReadOnly == false;
                }
                );
                if (va != null)
                {
                    switch (va.VariableType)
                    {
                        case LpSdk.Enum.VariableType.String:
                            va.VariableStr = val ;
                            break;
                        case LpSdk.Enum.VariableType.Number:
                            // Text that fails the number check sets the variable to 0.
                            if (CheckInput.IsNum(val))
                            {
                                va.VariableInt = int.Parse(val);
                                
                            }
                            else 
                            {
                               va.VariableInt = 0;  
                            }
                            break;
                        case LpSdk.Enum.VariableType.List:
                            if (val == "")
                                va.VariableList = new List<string>();
                            else
                            {
                                // The first character is the separator for the rest, e.g. ",a,b"
                                // gives [a, b]; a lone "," gives one empty item.
                                va.VariableList = val.Substring(1, val.Length - 1).Split(new char[] { val[0] }).ToList();

                            }
                            break;
                        default:
                            break;
                    }

                }
            }

            res.Clear();
        }
        catch (Exception ex)
        {
            // Empty output rethrows the original error. Otherwise, the text the script printed
            // becomes the message.
            if (string.IsNullOrEmpty(placedStr))
            {
                //如果发现执行后的变量串为空,可能表明PHP程序执行出现崩溃
                //即使你写了你写了一个带FATAL ERROR的PHP程序,PHP.exe也不会返回错误
                throw ex;
            }

            throw new Exception("您使用的PHP插件存在语法或其它问题:" + placedStr.Trim());

        }
    }
    #endregion
    /// <summary>
    /// Picks the first candidate character that occurs in no item and returns "^~", that separator,
    /// then the items joined with it. For example, [a, b|c] skips '|' and gives "^~,a,b|c", and an
    /// empty list gives "^~|". Throws when every candidate occurs in some item.
    /// </summary>
    static string ListToString(List<string> lst)
    {
        char[] splitLst = new char[] { '|', ',', ':', ';', '~', '@', '#', '$', '%', '^', '&', '*', '/', '<', '>', '.', '-', '+', ')', '(', '=' };//特殊字符排序列表
        foreach (var splitChar in splitLst)
        {
            bool contained = false;
            foreach (string item in lst)
            {
                if (item.Contains(splitChar))
                {
                    contained = true;
                    break;
                }
            }
            if (!contained)
            {
                return "^~" + splitChar.ToString() + string.Join(splitChar.ToString(), lst);

            }
        }
        throw new Exception("列表变量解析成文本失败");
    }



    }
   }
