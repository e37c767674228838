/*
 * Drives the PHP plug-in through the shared Host helpers. The tests cover the check messages, the
 * configure panel, and the sample run. They also cover non-number output, large data handed over
 * as a file, and the error raised when the script prints something other than variables.
 */
using System;
using LpAction;
using LpSdk;
using Xunit;

public class PHPPluginTests
{
    readonly IActionPlugin plugin = new PHPPlugin.PHP();

    [Fact]
    public void Check_GivesMessageUntilConfigUsable()
    {
        var variables = Host.Variables();
        Assert.Equal("请先完成PHP插件配置", plugin.CheckAction(variables, new PluginAction()));
        // The missing-file message gives the full path: the plug-in folder, then the name, then
        // ".php".
        Assert.Equal("找不到插件:" + LpCore.Common.PluginsDir + "missing.php", plugin.CheckAction(variables, Host.Configured("missing")));
        // A tag with an empty VarList counts as unfinished, just like an empty tag.
        Assert.Equal("请先完成PHP插件配置", plugin.CheckAction(variables, new PluginAction { PluginTag = "{\"FileName\":\"sample\",\"VarList\":[]}" }));
        Assert.Null(plugin.CheckAction(variables, Host.Configured("sample")));
    }

    [Fact]
    public void Configure_WritesConfigIntoTag()
    {
        Host.Configure(plugin, ".php");
    }

    [Fact]
    public void Run_WritesOutputIntoWritableVariables()
    {
        Host.RunSample(plugin, "PHP");
    }

    [Fact]
    public void Run_NonNumberBecomesZero_LargeDataGoesThroughFile_BadOutputThrows()
    {
        // Sets count to a non-number. Sets title by whether argv[2] names an existing file, which
        // reveals how the data arrived.
        Host.Plugin("edge.php", "<?php $vars['count'] = 'many'; $vars['title'] = file_exists($argv[2]) ? 'file' : 'argument';");
        var variables = Host.Variables();
        plugin.DoAction(null, variables, Host.Configured("edge"));
        Assert.Equal("0", Host.Value(variables, "count"));
        // With the short default title, argv[2] is not a file, so the data came as an argument.
        Assert.Equal("argument", Host.Value(variables, "title"));
        // A 30000-character title makes the plug-in hand the data over through a file instead.
        variables = Host.Variables(new string('x', 30000));
        plugin.DoAction(null, variables, Host.Configured("edge"));
        Assert.Equal("file", Host.Value(variables, "title"));

        // Prints plain text rather than variables, so the run must fail and echo that text.
        Host.Plugin("bad.php", "<?php echo 'oops';");
        var error = Assert.Throws<Exception>(() => plugin.DoAction(null, Host.Variables(), Host.Configured("bad")));
        Assert.StartsWith("您使用的PHP插件存在语法或其它问题:oops", error.Message);
    }
}
