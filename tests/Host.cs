using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LpSdk;
using LpSdk.Enum;
using Xunit;

// The plug-ins share static state (the host's plug-in folder, the panels' config, Path).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Does the host program's part around the plug-ins under test.</summary>
static class Host
{
    static Host()
    {
        // A host program's base folder ends in a separator, as the plug-ins expect; the test
        // runner's domain leaves it off.
        var setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(AppDomain.CurrentDomain);
        if (!setup.ApplicationBase.EndsWith("/"))
            setup.ApplicationBase += "/";
        BaseDirectory = AppDomain.CurrentDomain.BaseDirectory;
        LpCore.Common.PluginsDir = BaseDirectory + "Plugins/";
    }

    public static readonly string BaseDirectory;

    /// <summary>A text, a number, a list and a read-only text, as the host holds them.</summary>
    public static List<VariableInfo> Variables(string title = "hello")
    {
        return new List<VariableInfo>
        {
            new VariableInfo { VariableName = "title", VariableType = VariableType.String, VariableStr = title },
            new VariableInfo { VariableName = "count", VariableType = VariableType.Number, VariableInt = 41 },
            new VariableInfo { VariableName = "tags", VariableType = VariableType.List, VariableList = new List<string> { "red", "green" } },
            new VariableInfo { VariableName = "source", VariableType = VariableType.String, VariableStr = "kept", ReadOnly = true }
        };
    }

    public static string Value(List<VariableInfo> variables, string name)
    {
        var v = variables.Single(u => u.VariableName == name);
        return v.VariableType == VariableType.Number ? v.VariableInt.ToString()
            : v.VariableType == VariableType.List ? string.Join(",", v.VariableList) : v.VariableStr;
    }

    /// <summary>The plug-in step as the host saved it: the file and the four variables.</summary>
    public static LpAction.PluginAction Configured(string fileName)
    {
        return new LpAction.PluginAction { PluginTag = "{\"FileName\":\"" + fileName + "\",\"VarList\":[\"title\",\"count\",\"tags\",\"source\"]}" };
    }

    /// <summary>
    /// The run job of both plug-ins, through their sample file: the writable variables get what
    /// it prints, the read-only one stays.
    /// </summary>
    public static void RunSample(IActionPlugin plugin, string language)
    {
        var variables = Variables();
        Assert.Null(plugin.CheckAction(variables, Configured("sample")));
        Assert.Equal(language + "插件:sample执行成功！", plugin.DoAction(null, variables, Configured("sample")));
        Assert.Equal("HELLO from " + language, Value(variables, "title"));
        Assert.Equal("42", Value(variables, "count"));
        Assert.Equal("red,green," + language.ToLower(), Value(variables, "tags"));
        Assert.Equal("kept", Value(variables, "source"));
    }

    /// <summary>Writes a plug-in file into the host's plug-in folder.</summary>
    public static void Plugin(string fileName, string text)
    {
        File.WriteAllText(LpCore.Common.PluginsDir + fileName, text);
    }

    public static void Click(Control control)
    {
        typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
    }

    /// <summary>Clicks the panel's picker button and ticks the names in the host's picker.</summary>
    public static void Pick(Control panel, params string[] names)
    {
        var timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            var picker = Application.OpenForms.OfType<LpCore.GetSelectVariableFrm>().FirstOrDefault();
            if (picker == null)
                return;
            timer.Stop();
            var list = (CheckedListBox)picker.Controls["list"];
            foreach (var name in names)
                list.SetItemChecked(list.Items.IndexOf(name), true);
            picker.DialogResult = DialogResult.OK;
        };
        timer.Start();
        Click(panel.Controls["select1"]);
    }

    /// <summary>
    /// The configure job of both plug-ins: the panel lists the plug-in files of its kind; picking
    /// one, adding variables and removing one each write the config into the tag; a panel on the
    /// saved tag shows it again.
    /// </summary>
    public static Control Configure(IActionPlugin plugin, string extension)
    {
        Plugin("other" + extension, "");
        Plugin("unlisted.txt", "");
        LpCore.Common.Variables = Variables();
        var action = new LpAction.PluginAction();
        var panel = plugin.CreateUI(action);
        var files = ((ComboBox)panel.Controls["cbPluginName"]).Items.Cast<string>();
        Assert.Contains("sample", files);
        Assert.Contains("other", files);
        Assert.DoesNotContain("unlisted", files);
        Assert.Equal("", action.PluginTag);

        ((ComboBox)panel.Controls["cbPluginName"]).SelectedItem = "other";
        Assert.Equal("{\"FileName\":\"other\",\"VarList\":[],\"FileType\":0}", action.PluginTag);
        Pick(panel, "title", "count");
        Assert.Equal("{\"FileName\":\"other\",\"VarList\":[\"title\",\"count\"],\"FileType\":0}", action.PluginTag);
        var list = (ListBox)panel.Controls["lbVarList"];
        list.SelectedItem = "title";
        Click(panel.Controls["btnRemove"]);
        Assert.Equal("{\"FileName\":\"other\",\"VarList\":[\"count\"],\"FileType\":0}", action.PluginTag);

        var reopened = plugin.CreateUI(new LpAction.PluginAction { PluginTag = action.PluginTag });
        Assert.Equal("other", ((ComboBox)reopened.Controls["cbPluginName"]).SelectedItem);
        Assert.Equal(new[] { "count" }, ((ListBox)reopened.Controls["lbVarList"]).Items.Cast<string>());
        return reopened;
    }
}
