// Stand-in for the host program's core: its plug-in folder, its input check and its variable
// picker. The host itself is not available.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using LpSdk;

namespace LpCore
{
    public static class Common
    {
        /// <summary>The host's plug-in folder, ending in a separator.</summary>
        public static string PluginsDir = AppDomain.CurrentDomain.BaseDirectory + "Plugins" + Path.DirectorySeparatorChar;

        /// <summary>The variables of the host's current task, which the picker lists.</summary>
        public static List<VariableInfo> Variables = new List<VariableInfo>();
    }

    public static class CheckInput
    {
        /// <summary>True when the text is a whole number that fits an int.</summary>
        public static bool IsNum(string text)
        {
            return int.TryParse(text, out _);
        }
    }

    /// <summary>
    /// The host's variable picker: lists the host's variables; VarList holds the names ticked when
    /// OK is pressed. The five flags choose what the host would offer; this stand-in lists all.
    /// </summary>
    public class GetSelectVariableFrm : Form
    {
        public List<string> VarList = new List<string>();
        readonly CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, Name = "list" };

        public GetSelectVariableFrm(bool text, bool number, bool listVar, bool other, bool single)
        {
            Text = "选择变量";
            foreach (var v in Common.Variables)
                list.Items.Add(v.VariableName);
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK, Name = "ok" };
            Controls.Add(list);
            Controls.Add(ok);
            AcceptButton = ok;
            FormClosing += (s, e) =>
            {
                foreach (var item in list.CheckedItems)
                    VarList.Add(item.ToString());
            };
        }
    }
}
