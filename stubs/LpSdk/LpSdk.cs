// Stand-in for the SDK of the data-collection host program that loads the plug-ins: only the
// types and members that the plug-ins use. The host itself is not available.
using System.Collections.Generic;
using System.Windows.Forms;
using LpSdk.Enum;

namespace LpSdk.Enum
{
    /// <summary>Text, number and list variables; the plug-ins name them in English or Chinese.</summary>
    public enum VariableType
    {
        String,
        Number,
        List,
        文本变量 = String,
        计数器变量 = Number,
        列表变量 = List
    }
}

namespace LpSdk
{
    /// <summary>What the host hands to the plug-in along with its variables; the plug-ins only pass it on.</summary>
    public interface IDocument
    {
    }

    public class VariableInfo
    {
        public string VariableName { get; set; }
        public VariableType VariableType { get; set; }
        public string VariableStr { get; set; } = "";
        public int VariableInt { get; set; }
        public List<string> VariableList { get; set; } = new List<string>();
        public bool ReadOnly { get; set; }
    }

    public interface IActionPlugin
    {
        string PluginName { get; }
        bool SuportHTTP { get; }
        string CheckAction(List<VariableInfo> varInfo, LpAction.PluginAction plugin);
        UserControl CreateUI(LpAction.PluginAction plugin);
        string DoAction(IDocument doc, List<VariableInfo> varInfo, LpAction.PluginAction plugin);
    }
}

namespace LpAction
{
    /// <summary>One plug-in step of a task; the plug-in keeps its settings in PluginTag.</summary>
    public class PluginAction
    {
        public string PluginTag { get; set; } = "";
    }
}
