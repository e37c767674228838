/*
 * Settings control for the Python action: it lists the .py scripts in the plugins directory, lets
 * the user pick one plus the variables to pass, and serializes that choice as a Config into the
 * action's PluginTag. Each edit, whether changing the script or adding or removing variables,
 * calls SaveConfig, which rebuilds the Config from the controls. The Config instance is static, so
 * every PythonUI shares it, and loading the control also sets Python.PythonExePath.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LitJson;
using LpAction;
using LpCore;
using LpSdk;


namespace PythonPlugin
{
    /// <summary>
    /// Shape of the JSON kept in PluginTag and read back by the Python action.
    /// </summary>
    public class Config
    {
        public Config()
        { }
        public string FileName = "";
        public List<string> VarList = new List<string>();
        public int FileType = 0;
    }

    public partial class PythonUI : UserControl
    {
        LpAction.PluginAction _plugin;
        private static Config config = new Config();


        public PythonUI(LpAction.PluginAction plugin)
        {
            InitializeComponent();

            // Runs before _plugin is set, so the SaveConfig fired by selecting a default script
            // only touches the static config and cannot overwrite the stored PluginTag.
            LoadPythonFilesList();

            this._plugin = plugin;

            if (plugin.PluginTag != "")
            {

                config = LitJson.JsonMapper.ToObject<Config>(plugin.PluginTag);

                lbVarList.Items.Clear();
                // Variables are filled in before the script is selected, so the SaveConfig
                // triggered by that selection writes them back instead of an empty list.
                foreach (string VarName in config.VarList)
                {
                    lbVarList.Items.Add(VarName);
                }
                cbPluginName.SelectedItem = config.FileName;
            }
        }
        private void SaveConfig()
        {
            // Convert.ToString turns a missing selection into an empty name.
            config.FileName = Convert.ToString(this.cbPluginName.SelectedItem);

            config.VarList.Clear();
            foreach (var varname in lbVarList.Items)
            {
                config.VarList.Add(varname.ToString());
            }
            if (_plugin != null)
            {
                _plugin.PluginTag = JsonMapper.ToJson(config);
            }
        }
        private void LoadPythonFilesList()
        {
            cbPluginName.Items.Clear();
            foreach (string file in Directory.GetFiles(Common.PluginsDir, "*.py"))
            {

                cbPluginName.Items.Add(Path.GetFileNameWithoutExtension(file));

            }

            if (cbPluginName.Items.Count > 0)
            {
                // Prefers the script named in the shared config, which during construction still
                // holds whatever an earlier control saved; otherwise the first file is chosen.
                if (cbPluginName.Items.Contains( config.FileName))
                    cbPluginName.Text = config.FileName;
                else
                    cbPluginName.SelectedIndex = 0;
            }

            lbPythonPathTips.Text = Python.PythonExePath = PythonUI.LoadPythonPath();
        }

        /// <summary>
        /// Returns the first Path entry mentioning "python" that holds python.exe, or "" when none
        /// does, unlike Python.LoadPythonPath, which keeps the last match.
        /// </summary>
        private static string LoadPythonPath()
        { 
            var env = Environment.GetEnvironmentVariable("Path");
            var arr = env.Split(';');
            var lst = arr.ToList().Where(u => u.ToLower().Contains("python")).ToList();
            foreach (var p in lst)
            {
                var exe = p.TrimEnd('\\') + "\\python.exe";
                if (File.Exists(exe))
                {
                    return exe;
                }
            }
            return "";
        }

        private void select1_Click(object sender, EventArgs e)
        {
            GetSelectVariableFrm frm = new LpCore.GetSelectVariableFrm(true, true, true, true, false);


            // Only names not yet listed are added, and the config is saved even when the dialog is
            // cancelled.
            if (frm.ShowDialog() == DialogResult.OK)
            {

                foreach (string varname in frm.VarList)
                {
                    if (!lbVarList.Items.Contains(varname))
                    {
                        lbVarList.Items.Add(varname);
                    }
                }

            }
            this.SaveConfig();
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (lbVarList.SelectedItem != null)
            {
                lbVarList.Items.Remove(lbVarList.SelectedItem);
            }
            SaveConfig();
        }

        private void cbPluginName_SelectedIndexChanged(object sender, EventArgs e)
        {
            SaveConfig();
        }
    }
}
