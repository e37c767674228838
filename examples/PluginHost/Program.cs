// The host's part for the plug-ins: reads the host's variables from a JSON file, shows the
// plug-in's settings panel and runs it, as the data-collection host program would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LitJson;
using LpSdk;
using LpSdk.Enum;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        if (args.Length != 2 || (args[0] != "php" && args[0] != "python"))
        {
            Console.Error.WriteLine("usage: PluginHost.exe php|python <variables.json>");
            Environment.Exit(2);
        }
        var variables = new List<VariableInfo>();
        // The file must hold a JSON array of objects with name, type and value, and optionally
        // readOnly. type is a VariableType name, the Chinese aliases included, and Enum.Parse
        // throws on any other.
        foreach (JsonData item in JsonMapper.ToObject(File.ReadAllText(args[1])))
        {
            var type = (VariableType)Enum.Parse(typeof(VariableType), (string)item["type"]);
            // A missing readOnly key means false.
            var variable = new VariableInfo { VariableName = (string)item["name"], VariableType = type, ReadOnly = item.Keys.Contains("readOnly") && (bool)item["readOnly"] };
            JsonData value = item["value"];
            // value must match the type: a JSON integer for Number, an array of strings for List,
            // a string otherwise, or the cast throws.
            if (type == VariableType.Number) variable.VariableInt = (int)value;
            else if (type == VariableType.List) variable.VariableList = value.Cast<JsonData>().Select(v => (string)v).ToList();
            else variable.VariableStr = (string)value;
            variables.Add(variable);
        }
        // Set before CreateUI so that the variable picker, which lists Common.Variables, offers
        // these names.
        LpCore.Common.Variables = variables;
        IActionPlugin plugin = args[0] == "php" ? (IActionPlugin)new PHPPlugin.PHP() : new PythonPlugin.Python();
        var action = new LpAction.PluginAction();

        var form = new Form { Text = plugin.PluginName, Width = 520, Height = 520 };
        var output = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };
        var run = new Button { Text = "Run", Dock = DockStyle.Top };
        run.Click += (s, e) =>
        {
            // CheckAction returns null when the settings are valid, otherwise the message to show;
            // DoAction runs only then, and an exception it throws is shown as its message.
            string message = plugin.CheckAction(variables, action);
            if (message == null)
            {
                try { message = plugin.DoAction(null, variables, action); }
                catch (Exception ex) { message = ex.Message; }
            }
            // Listing PluginTag and every variable after the run shows what the plug-in saved and
            // what it wrote back.
            var lines = new List<string> { message, "PluginTag: " + action.PluginTag };
            lines.AddRange(variables.Select(v => v.VariableName + " = " + (v.VariableType == VariableType.Number ? v.VariableInt.ToString()
                : v.VariableType == VariableType.List ? "[" + string.Join(", ", v.VariableList) + "]" : v.VariableStr)));
            output.Text = string.Join(Environment.NewLine, lines);
            Console.WriteLine(output.Text);
        };
        UserControl panel = plugin.CreateUI(action);
        panel.Dock = DockStyle.Top;
        // Windows Forms docks the last-added control first, so the panel takes the top, Run sits
        // under it and the output fills the rest.
        form.Controls.Add(output);
        form.Controls.Add(run);
        form.Controls.Add(panel);
        Application.Run(form);
    }
}
