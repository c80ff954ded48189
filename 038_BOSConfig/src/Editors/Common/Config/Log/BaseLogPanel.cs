using System.Collections;
using System.Globalization;
using BOSCommon.Helpers.Translations;
using BOSCommon.Interfaces;
using BOSCommon.Log.Common;
using BOSCommon.Log.Filters;
using UICommon.Editors;

namespace BOSConfig.Editors.Common.Config.Log
{
    /// <summary>
    /// A log viewer: a grid of the entries a node function returns for the current filter (the
    /// Building's function unless a panel downloads them itself), a page at a time, with refresh,
    /// clear and, where the panel allows it, a search text that CheckFilter applies to each entry.
    /// A panel names its columns (GenerateColumns, called once the grid exists) and fills a row
    /// from an entry (SetRow).
    /// </summary>
    public abstract class BaseLogPanel : UserControl
    {
        protected DataGridView dataGridViewEvents;
        private readonly ToolStrip mToolStrip;
        private readonly ToolStripTextBox mSearch;
        private IConfig mConfig;

        protected BaseLogPanel()
        {
            dataGridViewEvents = new DataGridView
            {
                Dock = DockStyle.Fill, Name = "dataGridViewEvents", ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
                RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, BackgroundColor = SystemColors.Window,
            };
            mSearch = new ToolStripTextBox { Name = "toolStripTextBoxSearch", Visible = EnableSearch };
            mToolStrip = new ToolStrip { Name = "toolStripLog", GripStyle = ToolStripGripStyle.Hidden };
            mToolStrip.Items.Add(new ToolStripButtonSvg { Name = "toolStripButtonRefresh", Text = "Refresh", ImageSvg = "Refresh" });
            mToolStrip.Items.Add(new ToolStripButtonSvg { Name = "toolStripButtonPrevious", Text = "Previous" });
            mToolStrip.Items.Add(new ToolStripButtonSvg { Name = "toolStripButtonNext", Text = "Next" });
            mToolStrip.Items.Add(new ToolStripButtonSvg { Name = "toolStripButtonClear", Text = "Clear", ImageSvg = "Delete" });
            mToolStrip.Items.Add(mSearch);
            mToolStrip.Items[0].Click += (s, e) => GetData(false);
            mToolStrip.Items[1].Click += (s, e) => ChangePage(-1);
            mToolStrip.Items[2].Click += (s, e) => ChangePage(1);
            mToolStrip.Items[3].Click += (s, e) => ClearLog();
            mSearch.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    GetData(true);
                }
            };
            Controls.Add(dataGridViewEvents);
            Controls.Add(mToolStrip);
            GenerateColumns();
        }

        /// <summary>The log's table on the server, where the panel shows one.</summary>
        public virtual string TableName => null;

        /// <summary>The search text is offered.</summary>
        public virtual bool EnableSearch => false;

        public DataGridView Grid => dataGridViewEvents;

        /// <summary>The page and search text of the entries asked for.</summary>
        public LogFilter CurrentFilter { get; } = new LogFilter(CultureInfo.CurrentCulture);

        public abstract void GenerateColumns();

        /// <summary>The name of the node function that returns the entries for a LogFilter.</summary>
        public abstract string GetDownloadFunctionName();

        public virtual void SetRow(LogDataCommon data, DataGridViewRow theRow)
        {
            theRow.Tag = data;
        }

        /// <summary>The entry matches the search text.</summary>
        public virtual bool CheckFilter(LogDataCommon data, string searchString)
        {
            return true;
        }

        /// <summary>Shows the log of the configurator's server.</summary>
        public void LoadData(IConfig config)
        {
            mConfig = config;
            GetData(true);
        }

        public void RefreshPanel()
        {
            GetData(true);
        }

        /// <summary>Reloads the grid (from the first page when reset).</summary>
        public void GetData(bool reset)
        {
            if (reset)
            {
                CurrentFilter.CurrentPage = 1;
            }

            CurrentFilter.SearchText = EnableSearch ? mSearch.Text : null;
            dataGridViewEvents.Rows.Clear();
            try
            {
                DownloadData();
            }
            catch (Exception exception)
            {
                MessageBox.Show(this, "Error reading the log. " + exception.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>Fills the grid with the Building function's entries that pass CheckFilter.</summary>
        public virtual void DownloadData()
        {
            if (mConfig?.CallFunction("", GetDownloadFunctionName(), CurrentFilter) is IEnumerable entries)
            {
                foreach (LogDataCommon data in entries)
                {
                    if (string.IsNullOrEmpty(CurrentFilter.SearchText) || CheckFilter(data, CurrentFilter.SearchText))
                    {
                        SetRow(data, dataGridViewEvents.Rows[dataGridViewEvents.Rows.Add()]);
                    }
                }
            }
        }

        /// <summary>Deletes the log's entries; only a panel whose log can be cleared does so.</summary>
        public virtual void ClearLog()
        {
        }

        /// <summary>A text's search columns: as stored (a translation key, say) and as shown in the user's language.</summary>
        protected IEnumerable<SearchFilterColumnDetails> TranslatedValues(string column, string text)
        {
            yield return new SearchFilterColumnDetails(column, text);
            yield return new SearchFilterColumnDetails(column, Translator.Translate(text, mConfig?.UserCulture ?? CultureInfo.CurrentCulture));
        }

        private void ChangePage(int step)
        {
            CurrentFilter.CurrentPage = Math.Max(1, CurrentFilter.CurrentPage + step);
            GetData(false);
        }
    }
}
