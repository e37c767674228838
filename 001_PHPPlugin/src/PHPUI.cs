/*
 * Edits a PHP step's settings: a drop-down of .php files from the plugins directory and a list of
 * variable names to pass. Every change goes through SaveConfig, which rebuilds the static config
 * shared by all instances from the controls and writes it as JSON into the step's PluginTag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LitJson;
using System.IO;
using LpCore;
using Cylatra.UI;
using LpAction;
 namespace PHPPlugin{ 
 public partial class PHPUI : UserControl
{
    LpAction.PluginAction _plugin = null;
    /// <summary>
    /// LoadPHPFilesList runs before _plugin is set, so the selection change it triggers updates the
    /// shared config but writes no tag. A non-empty tag then replaces the shared config and fills
    /// the controls, and setting the selected file saves again.
    /// </summary>
    public PHPUI(LpAction.PluginAction plugin)
    {
        InitializeComponent();
        LoadPHPFilesList();
        _plugin = plugin;
        if (plugin.PluginTag != "")
        {

            config = JsonMapper.ToObject<Config>(plugin.PluginTag);

            lbVarList.Items.Clear();
            foreach (var item in config.VarList)
            {
                lbVarList.Items.Add(item);
            }

            cbPluginName.SelectedItem = config.FileName;
        }
    }

    /// <summary>
    /// 保存配置
    /// </summary>
    static Config config = new Config();

    /// <summary>
    /// Takes the selected file name, which is empty when nothing is selected, and the list items in
    /// display order.
    /// </summary>
    void SaveConfig()
    {

        config.FileName = Convert.ToString(cbPluginName.SelectedItem);

        config.VarList.Clear();
        foreach (var item in lbVarList.Items)
        {
            config.VarList.Add(item.ToString());
        }
        if (_plugin != null)
        {
            

            _plugin.PluginTag = JsonMapper.ToJson(config);
        }
    }

    /// <summary>
    /// A file whose name matches the shared config is selected, otherwise the first file is. With
    /// no .php files, nothing is selected.
    /// </summary>
    private void LoadPHPFilesList()
    {
        cbPluginName.Items.Clear();
        var files = Directory.GetFiles(Common.PluginsDir, "*.php");
        foreach (var file in files)
        {
            cbPluginName.Items.Add(Path.GetFileNameWithoutExtension(file));

        }
        if (cbPluginName.Items.Count > 0)
        {
            if (cbPluginName.Items.Contains(config.FileName))
                cbPluginName.Text = config.FileName;
            else
                cbPluginName.SelectedIndex = 0;
        }
    }

    
    /// <summary>
    /// Names already listed are not added again, which keeps them unique for the Hashtable in
    /// DoPHPPlugin. The config is saved even when the dialog is cancelled.
    /// </summary>
    private void select1_Click(object sender, EventArgs e)
    {
        GetSelectVariableFrm tmpfrm = new GetSelectVariableFrm(true, true, true, true, false);
        if (tmpfrm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
            foreach (var item in tmpfrm.VarList)
            {
                if (!lbVarList.Items.Contains(item))
                {
                    lbVarList.Items.Add(item);

                }
            }

        }
        SaveConfig();
    }

    /// <summary>
    /// Only the selected entry is removed; with none selected the list is unchanged, but the config
    /// is still saved.
    /// </summary>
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
