/*
 * Main window of the configurator, which swaps between a connection panel and a configuration
 * panel. The constructor loads persisted settings, reads the command-line arguments and restores
 * the saved window bounds. If a profile was passed in, the Load handler connects to it straight
 * away. ConnectTo replaces the window's content with a ConfigPanel and logs in. CloseConnection
 * disposes that panel and puts the connection panel back. Closing the window saves the settings
 * and window bounds.
 */
using BOSCommon.Client.Data;
using BOSCommon.Client.Helpers;
using BOSCommon.Helpers;
using BOSCommon.Helpers.Instance;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Interfaces;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSConfig.Helpers;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using UICommon.Common;

#pragma warning disable SYSLIB0011, SYSLIB0050

namespace BOSConfig;

public class MainForm : Form, IConfigMain, IConnectionPanelHost
{
    /// <summary>
    /// Null whenever no connection is open; ConnectTo sets it and CloseConnection clears it.
    /// </summary>
    public ConfigPanel ConfigPanel;
    private readonly string _configSettingsDataBin;
    private ConnectionProfile _argsProfile;
    private BOSConfig.Panels.ConnectionPanel mainPanel1;
    private IContainer components;
    private ToolStripSeparator toolStripSeparator1;

    public BOSConfig.Panels.ConnectionPanel ConnectionPanel => mainPanel1;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ConnectionProfile CurrentProfile { get; set; }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool Reconnect { get; set; }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ConfigSettings AppSettings { get; set; }

    protected string ApplicationDataPath { get; set; }

    public string Type => "BOSConfig";

    public IConfig IConfigPanel => ConfigPanel;

    public MainForm(params string[] args)
    {
        // Namespace config loads on a thread-pool task that is not awaited, so construction
        // carries on without waiting for it.
        Task.Run(() => NamespaceBrowser.LoadNamespacesConfig());
        ApplicationDataPath = GlobalVariables.ApplicationDataPath;
        string settingsPath = Path.Combine(ApplicationDataPath, "BOSConfigSettings");
        // The same path is read by LoadSettings and rewritten by SaveSettings.
        _configSettingsDataBin = settingsPath + ".bin";
        if (!Directory.Exists(ApplicationDataPath))
        {
            Directory.CreateDirectory(ApplicationDataPath);
        }

        InitializeComponent();
        // Every path through LoadSettings assigns AppSettings, so it is never null after this
        // call.
        LoadSettings();

        // Both the double-dash and the single-dash spelling turn on Reconnect.
        if (args.Contains("--reconnect") || args.Contains("-reconnect"))
        {
            Reconnect = true;
        }

        // Only the first argument starting with -profile: is used. Its text after the prefix is
        // Base64, which is decoded to UTF-8 text and then deserialized into a ConnectionProfile.
        string profileArgument = args.FirstOrDefault(x => x.StartsWith("-profile:"));
        if (!string.IsNullOrEmpty(profileArgument))
        {
            string encodedProfile = profileArgument.Substring("-profile:".Length);
            // Bad Base64 or unparsable text is swallowed here. _argsProfile then stays null, so
            // the form opens without connecting automatically.
            try
            {
                string profileText = Encoding.UTF8.GetString(Convert.FromBase64String(encodedProfile));
                _argsProfile = BosSerializer.Deserialize<ConnectionProfile>(profileText, BOSSerializerContextEnum.Default);
            }
            catch (Exception)
            {
            }
        }

        // Layout is suspended while the user drags the border and resumed with a pending layout
        // when the drag ends, so the docked panels lay out once instead of on every step.
        ResizeBegin += (s, e) => SuspendLayout();
        ResizeEnd += (s, e) => ResumeLayout(true);

        // This runs after InitializeComponent has set Name, because the saved WindowState key is
        // built from it. With no saved entry the form starts maximized.
        AppDataStorage.ApplyFormBounds(this);
        if (AppDataStorage.DataTable == null || !AppDataStorage.DataTable.Contains(Name + "WindowState"))
        {
            WindowState = FormWindowState.Maximized;
        }
    }

    public void LoadSettings()
    {
        try
        {
            // A missing file and any error while reading or deserializing both fall back to
            // default settings, so a damaged file cannot stop startup.
            if (File.Exists(_configSettingsDataBin))
            {
                WaitFile.WaitForFile(_configSettingsDataBin);
                using Stream stream = File.OpenRead(_configSettingsDataBin);
                // This uses the same surrogate selector as SaveSettings, so types are converted
                // the same way in both directions.
                var formatter = new BinaryFormatter
                {
                    SurrogateSelector = ConfigurationConverterHelper.SurrogateSelector,
                    TypeFormat = FormatterTypeStyle.TypesWhenNeeded,
                    FilterLevel = TypeFilterLevel.Low
                };
                AppSettings = (ConfigSettings)formatter.Deserialize(stream);
            }
            else
            {
                AppSettings = new ConfigSettings();
            }
        }
        catch (Exception)
        {
            AppSettings = new ConfigSettings();
        }
    }

    /// <summary>
    /// mainPanel1 is created only here, so CloseConnection depends on Load having already run.
    /// </summary>
    private void ConfigForm_Load(object sender, EventArgs e)
    {
        mainPanel1 = new BOSConfig.Panels.ConnectionPanel();
        mainPanel1.ShowData(this);
        mainPanel1.Size = ClientSize;
        mainPanel1.Dock = DockStyle.Fill;
        Controls.Add(mainPanel1);
        if (_argsProfile != null)
        {
            mainPanel1.Connect(_argsProfile);
        }
    }

    /// <summary>
    /// Controls.Clear removes mainPanel1 without disposing it, which lets it be added back here.
    /// Only ConfigPanel is disposed explicitly. The method always returns true.
    /// </summary>
    public bool CloseConnection()
    {
        Text = GlobalVariables.AssemblyTitle;
        Controls.Clear();
        if (ConfigPanel != null)
        {
            ConfigPanel.Dispose();
            ConfigPanel = null;
        }
        Controls.Add(mainPanel1);
        mainPanel1.ShowData(this);
        return true;
    }

    /// <summary>
    /// This hides Control.Update with new, so a call made through a Control reference still reaches
    /// the base method.
    /// </summary>
    public new void Update()
    {
        CloseConnection();
        Close();
    }

    public void ErrorMessage(string message)
    {
        MessageBox.Show(this, message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    /// <summary>
    /// A null profile yields a title of " - " plus the assembly title. The panel is added to
    /// Controls before Login is called.
    /// </summary>
    public void ConnectTo(ConnectionProfile currentProfile)
    {
        Text = currentProfile?.ToString() + " - " + GlobalVariables.AssemblyTitle;
        Controls.Clear();
        ConfigPanel = new ConfigPanel(this)
        {
            Size = ClientSize,
            CurrentProfile = currentProfile,
            Dock = DockStyle.Fill
        };
        Controls.Add(ConfigPanel);
        ConfigPanel.Login();
    }

    public IConnectionPanelForm GetSettingsPanel()
    {
        return new BOSConfig.Panels.AppSettingsPanel(this);
    }

    public IConnectionPanelForm GetAboutPanel()
    {
        return new UICommon.Panels.AboutPanel(this);
    }

    /// <summary>
    /// File.Create truncates any existing settings file. Exceptions are not caught here, so they
    /// reach the FormClosing handler.
    /// </summary>
    public void SaveSettings()
    {
        AppDataStorage.SaveFormBounds(this);
        using Stream stream = File.Create(_configSettingsDataBin);
        new BinaryFormatter { SurrogateSelector = ConfigurationConverterHelper.SurrogateSelector }.Serialize(stream, AppSettings);
    }

    /// <summary>
    /// Settings are saved before the config panel closes. Setting Cancel to false clears any
    /// earlier cancel request, so the form always closes.
    /// </summary>
    private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        SaveSettings();
        ConfigPanel?.ClosePanel();
        e.Cancel = false;
    }

    public void OpenConfigurator(ConnectionProfile profile)
    {
    }

    /// <summary>
    /// Explicit interface implementation, so a host that calls Close goes straight to Form.Close.
    /// </summary>
    void IConnectionPanelHost.Close()
    {
        base.Close();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
        toolStripSeparator1 = new ToolStripSeparator();
        SuspendLayout();
        // 
        // toolStripSeparator1
        // 
        toolStripSeparator1.Name = "toolStripSeparator1";
        toolStripSeparator1.Size = new Size(113, 6);
        // 
        // MainForm
        // 
        AllowDrop = true;
        BackColor = SystemColors.Window;
        ClientSize = new Size(1280, 720);
        Icon = (Icon)resources.GetObject("$this.Icon");
        Name = "MainForm";
        Text = "bOS Configurator";
        FormClosing += MainForm_FormClosing;
        Load += ConfigForm_Load;
        ResumeLayout(false);
    }
}
