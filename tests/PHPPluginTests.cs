using System;
using System.Collections.Generic;
using LpAction;
using LpSdk;
using Xunit;

public class PHPPluginTests
{
    readonly IActionPlugin plugin = new PHPPlugin.PHP();

    static PluginAction Configured(string fileName)
    {
        return new PluginAction { PluginTag = "{\"FileName\":\"" + fileName + "\",\"VarList\":[\"title\",\"count\",\"tags\",\"source\"]}" };
    }

    [Fact]
    public void Check_GivesMessageUntilConfigUsable()
    {
        var variables = Host.Variables();
        Assert.Equal("请先完成PHP插件配置", plugin.CheckAction(variables, new PluginAction()));
        Assert.Equal("找不到插件:" + LpCore.Common.PluginsDir + "missing.php", plugin.CheckAction(variables, Configured("missing")));
        Assert.Equal("请先完成PHP插件配置", plugin.CheckAction(variables, new PluginAction { PluginTag = "{\"FileName\":\"sample\",\"VarList\":[]}" }));
        Assert.Null(plugin.CheckAction(variables, Configured("sample")));
    }

    [Fact]
    public void Configure_WritesConfigIntoTag()
    {
        Host.Configure(plugin, ".php");
    }

    [Fact]
    public void Run_WritesOutputIntoWritableVariables()
    {
        var variables = Host.Variables();
        Assert.Equal("PHP插件:sample执行成功！", plugin.DoAction(null, variables, Configured("sample")));
        Assert.Equal("HELLO from PHP", Host.Value(variables, "title"));
        Assert.Equal("42", Host.Value(variables, "count"));
        Assert.Equal("red,green,php", Host.Value(variables, "tags"));
        Assert.Equal("kept", Host.Value(variables, "source"));
    }

    [Fact]
    public void Run_NonNumberBecomesZero_LargeDataGoesThroughFile_BadOutputThrows()
    {
        Host.Plugin("edge.php", "<?php $vars['count'] = 'many'; $vars['title'] = file_exists($argv[2]) ? 'file' : 'argument';");
        var variables = Host.Variables();
        plugin.DoAction(null, variables, Configured("edge"));
        Assert.Equal("0", Host.Value(variables, "count"));
        Assert.Equal("argument", Host.Value(variables, "title"));
        variables = Host.Variables(new string('x', 30000));
        plugin.DoAction(null, variables, Configured("edge"));
        Assert.Equal("file", Host.Value(variables, "title"));

        Host.Plugin("bad.php", "<?php echo 'oops';");
        var error = Assert.Throws<Exception>(() => plugin.DoAction(null, Host.Variables(), Configured("bad")));
        Assert.StartsWith("您使用的PHP插件存在语法或其它问题:oops", error.Message);
    }
}
