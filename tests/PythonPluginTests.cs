using System;
using LpAction;
using LpSdk;
using PythonPlugin;
using Xunit;

public class PythonPluginTests
{
    static readonly string PythonDir = Host.BaseDirectory + "python";
    readonly IActionPlugin plugin = new PythonPlugin.Python();

    public PythonPluginTests()
    {
        Environment.SetEnvironmentVariable("Path", "/usr/bin;" + PythonDir);
    }

    static PluginAction Configured(string fileName)
    {
        return new PluginAction { PluginTag = "{\"FileName\":\"" + fileName + "\",\"VarList\":[\"title\",\"count\",\"tags\",\"source\"]}" };
    }

    [Fact]
    public void Check_GivesMessageUntilPythonAndConfigUsable()
    {
        var variables = Host.Variables();
        PythonPlugin.Python.PythonExePath = "";
        Environment.SetEnvironmentVariable("Path", "/usr/bin;/opt/python3");
        Assert.Equal("本机未安装Python环境或未配置Python 系统环境变量！", plugin.CheckAction(variables, Configured("sample")));
        Environment.SetEnvironmentVariable("Path", "/usr/bin;" + PythonDir);
        Assert.Equal("请先完成Python插件配置", plugin.CheckAction(variables, new PluginAction()));
        Assert.Equal("找不到插件:" + LpCore.Common.PluginsDir + "missing.py", plugin.CheckAction(variables, Configured("missing")));
        Assert.Equal("请先完成Python插件配置", plugin.CheckAction(variables, new PluginAction { PluginTag = "{\"FileName\":\"sample\",\"VarList\":[]}" }));
        Assert.Null(plugin.CheckAction(variables, Configured("sample")));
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
        var variables = Host.Variables();
        Assert.Equal("Python插件:sample执行成功！", plugin.DoAction(null, variables, Configured("sample")));
        Assert.Equal("HELLO from Python", Host.Value(variables, "title"));
        Assert.Equal("42", Host.Value(variables, "count"));
        Assert.Equal("red,green,python", Host.Value(variables, "tags"));
        Assert.Equal("kept", Host.Value(variables, "source"));
    }

    [Fact]
    public void Run_LargeDataGoesThroughFile_BadOutputThrows()
    {
        Host.Plugin("edge.py", "import json, os, sys\nprint(json.dumps({'title': 'file' if os.path.isfile(sys.argv[1]) else 'argument'}))");
        var variables = Host.Variables(new string('x', 30000));
        plugin.DoAction(null, variables, Configured("edge"));
        Assert.Equal("file", Host.Value(variables, "title"));

        Host.Plugin("empty.py", "");
        Assert.StartsWith("Python脚本错误", Assert.Throws<Exception>(() => plugin.DoAction(null, Host.Variables(), Configured("empty"))).Message);
        Host.Plugin("bad.py", "print('oops')");
        Assert.Equal("您使用的Python插件存在语法或其它问题:oops", Assert.Throws<Exception>(() => plugin.DoAction(null, Host.Variables(), Configured("bad"))).Message);
        Host.Plugin("wrongtype.py", "print('{\"title\": 5}')");
        Assert.Equal("您使用的Python插件存在语法或其它问题:{\"title\": 5}", Assert.Throws<Exception>(() => plugin.DoAction(null, Host.Variables(), Configured("wrongtype"))).Message);
    }
}
