/*
 * Drives the Python plug-in through the shared Host helpers. The plug-in finds its interpreter on
 * the Path variable and keeps it in the static PythonExePath. The tests check the
 * missing-interpreter and unfinished-config messages, the configure panel's interpreter label, and
 * the sample run. They also check large data handed over as a file and the errors for empty,
 * non-JSON and wrongly typed output.
 */
using System;
using LpAction;
using LpSdk;
using Xunit;

public class PythonPluginTests
{
    static readonly string PythonDir = Host.BaseDirectory + "python";
    readonly IActionPlugin plugin = new PythonPlugin.Python();

    /// <summary>
    /// Each test starts with the bundled interpreter folder on Path, with entries split by ";".
    /// </summary>
    public PythonPluginTests()
    {
        Environment.SetEnvironmentVariable("Path", "/usr/bin;" + PythonDir);
    }

    [Fact]
    public void Check_GivesMessageUntilPythonAndConfigUsable()
    {
        var variables = Host.Variables();
        // Clears the stored interpreter so the check searches Path again rather than reusing it.
        PythonPlugin.Python.PythonExePath = "";
        // No entry holds the interpreter here, so the check must report it as not installed.
        Environment.SetEnvironmentVariable("Path", "/usr/bin;/opt/python3");
        Assert.Equal("本机未安装Python环境或未配置Python 系统环境变量！", plugin.CheckAction(variables, Host.Configured("sample")));
        Environment.SetEnvironmentVariable("Path", "/usr/bin;" + PythonDir);
        Assert.Equal("请先完成Python插件配置", plugin.CheckAction(variables, new PluginAction()));
        Assert.Equal("找不到插件:" + LpCore.Common.PluginsDir + "missing.py", plugin.CheckAction(variables, Host.Configured("missing")));
        Assert.Equal("请先完成Python插件配置", plugin.CheckAction(variables, new PluginAction { PluginTag = "{\"FileName\":\"sample\",\"VarList\":[]}" }));
        Assert.Null(plugin.CheckAction(variables, Host.Configured("sample")));
        // The successful check stores the interpreter found in PythonDir.
        Assert.Equal(PythonDir + "\\python.exe", PythonPlugin.Python.PythonExePath);
    }

    [Fact]
    public void Configure_WritesConfigIntoTagAndShowsInterpreter()
    {
        var panel = Host.Configure(plugin, ".py");
        Assert.Equal(PythonDir + "\\python.exe", panel.Controls["lbPythonPathTips"].Text);
    }

    [Fact]
    public void Run_WritesOutputIntoWritableVariables()
    {
        Host.RunSample(plugin, "Python");
    }

    [Fact]
    public void Run_LargeDataGoesThroughFile_BadOutputThrows()
    {
        // Prints title as "file" only when argv[1] is an existing file, showing how the
        // 30000-character data arrived.
        Host.Plugin("edge.py", "import json, os, sys\nprint(json.dumps({'title': 'file' if os.path.isfile(sys.argv[1]) else 'argument'}))");
        var variables = Host.Variables(new string('x', 30000));
        plugin.DoAction(null, variables, Host.Configured("edge"));
        Assert.Equal("file", Host.Value(variables, "title"));

        // An empty script prints nothing, which gives a different error from bad output.
        Host.Plugin("empty.py", "");
        Assert.StartsWith("Python脚本错误", Assert.Throws<Exception>(() => plugin.DoAction(null, Host.Variables(), Host.Configured("empty"))).Message);
        Host.Plugin("bad.py", "print('oops')");
        Assert.Equal("您使用的Python插件存在语法或其它问题:oops", Assert.Throws<Exception>(() => plugin.DoAction(null, Host.Variables(), Host.Configured("bad"))).Message);
        // Valid JSON is still rejected when title is a number, and the message quotes the output.
        Host.Plugin("wrongtype.py", "print('{\"title\": 5}')");
        Assert.Equal("您使用的Python插件存在语法或其它问题:{\"title\": 5}", Assert.Throws<Exception>(() => plugin.DoAction(null, Host.Variables(), Host.Configured("wrongtype"))).Message);
    }
}
