using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BOSCommon.Log.Filters;
using BOSConfig.Editors.Common.Config.Controls.FilterToolStrip;
using UICommon.Editors;

namespace BOSConfig.Editors.Common.Config.Controls
{
    public class FilterToolStripControl : UserControl
    {
        private readonly int _filterComboBoxWidth;
        private CancellationTokenSource? searchCancellationToken;
        private CancellationTokenSource? historyCancellationToken;

        private const int SearchDebounceMs = 500;
        private const int HistoryDelayMs = 1000;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer? components = null;
        private ToolStrip? toolStrip;
        private ToolStripLabel? toolStripLabelFilter;
        private ToolStripComboBox? toolStripComboBoxSearch;
        private ToolStripButtonSvg? toolStripButtonClearSearch;
        private ToolStripButtonSvg? toolStripButtonHelp;

        public event EventHandler<string>? FilterChanged;

        public ToolStrip ToolStrip => toolStrip!;

        private readonly int _filterHistoryMaxLength = 100;
        private string _lastText = "";
        private readonly AutoCompleteStringCollection _historyCollection = new AutoCompleteStringCollection();

        public FilterToolStripControl(int filterComboBoxWidth = 291)
        {
            _filterComboBoxWidth = filterComboBoxWidth;
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            toolStripComboBoxSearch!.AutoSize = false;
            toolStripComboBoxSearch.Size = new System.Drawing.Size(_filterComboBoxWidth, toolStripComboBoxSearch.Height);
            toolStripComboBoxSearch.AutoCompleteCustomSource = _historyCollection;
        }

        public string FilterText => toolStripComboBoxSearch!.Text;

        // Focus the filter input
        public void FocusFilter()
        {
            toolStripComboBoxSearch!.Focus();
        }

        // Clear the filter
        public void ClearFilter()
        {
            toolStripComboBoxSearch!.ComboBox.ResetText();
        }

        public bool EnableSearch
        {
            get => toolStripComboBoxSearch!.Visible;
            set
            {
                toolStripComboBoxSearch!.Visible = value;
                toolStripButtonClearSearch!.Visible = value;
                toolStripButtonHelp!.Visible = value;
            }
        }

        public void SwitchLoadingState(bool isLoading)
        {
            toolStripComboBoxSearch!.Enabled = !isLoading;
            toolStripButtonClearSearch!.Enabled = !isLoading;
            toolStripButtonHelp!.Enabled = !isLoading;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components is not null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripLabelFilter = new System.Windows.Forms.ToolStripLabel();
            this.toolStripComboBoxSearch = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripButtonClearSearch = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStripButtonHelp = new UICommon.Editors.ToolStripButtonSvg();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.BackColor = System.Drawing.SystemColors.Control;
            this.toolStrip.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.ImageScalingSize = new System.Drawing.Size(18, 18);
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabelFilter,
            this.toolStripComboBoxSearch,
            this.toolStripButtonClearSearch,
            this.toolStripButtonHelp});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Renderer = new NoBorderToolStripRenderer();
            this.toolStrip.Size = new System.Drawing.Size(600, 24);
            this.toolStrip.TabIndex = 0;
            // 
            // toolStripLabelFilter
            // 
            this.toolStripLabelFilter.Name = "toolStripLabelFilter";
            this.toolStripLabelFilter.Text = "Filter";
            this.toolStripLabelFilter.Size = new System.Drawing.Size(33, 22);
            // 
            // toolStripComboBoxSearch
            //
            this.toolStripComboBoxSearch.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.toolStripComboBoxSearch.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.toolStripComboBoxSearch.AutoSize = false;
            this.toolStripComboBoxSearch.IntegralHeight = false;
            this.toolStripComboBoxSearch.MaxDropDownItems = 15;
            this.toolStripComboBoxSearch.Name = "toolStripComboBoxSearch";
            this.toolStripComboBoxSearch.Margin = new Padding(5, 0, 10, 0);
            this.toolStripComboBoxSearch.Size = new System.Drawing.Size(291, 22);
            this.toolStripComboBoxSearch.TextChanged += new System.EventHandler(this.ToolStripComboBoxSearch_TextChanged_Async);
            // 
            // toolStripButtonClearSearch
            // 
            this.toolStripButtonClearSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonClearSearch.ImageSvg = "Delete";
            this.toolStripButtonClearSearch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonClearSearch.Name = "toolStripButtonClearSearch";
            this.toolStripButtonClearSearch.Size = new System.Drawing.Size(22, 22);
            this.toolStripButtonClearSearch.Text = "Clear";
            this.toolStripButtonClearSearch.Click += new System.EventHandler(this.toolStripButtonClearSearch_Click);
            // 
            // toolStripButtonHelp
            // 
            this.toolStripButtonHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonHelp.ImageSvg = "Help";
            this.toolStripButtonHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonHelp.Name = "toolStripButtonHelp";
            this.toolStripButtonHelp.Size = new System.Drawing.Size(22, 22);
            this.toolStripButtonHelp.Text = "Search Help";
            this.toolStripButtonHelp.Click += new System.EventHandler(this.toolStripButtonHelp_Click);
            // 
            // FilterToolStripControl
            // 
            this.Controls.Add(this.toolStrip);
            this.Name = "FilterToolStripControl";
            this.Size = new System.Drawing.Size(600, 24);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private async void ToolStripComboBoxSearch_TextChanged_Async(object? sender, EventArgs e)
        {
            string currentText = toolStripComboBoxSearch!.Text;

            if (currentText == _lastText)
            {
                return;
            }

            _lastText = currentText!;

            searchCancellationToken?.Cancel();
            searchCancellationToken = new CancellationTokenSource();
            var searchToken = searchCancellationToken.Token;

            historyCancellationToken?.Cancel();
            historyCancellationToken = new CancellationTokenSource();
            var historyToken = historyCancellationToken.Token;

            try
            {
                // Search after delay (triggers even if dropdown is open)
                await Task.Delay(SearchDebounceMs, searchToken);

                if (!searchToken.IsCancellationRequested)
                {
                    FilterChanged?.Invoke(this, currentText!);
                }

                // History after a longer delay, but only if dropdown is closed
                await Task.Delay(HistoryDelayMs, historyToken);

                if (!historyToken.IsCancellationRequested)
                {
                    // Wait until dropdown closes before processing history
                    await WaitForDropdownToCloseAsync(historyToken);

                    HandleFilterHistory(currentText!);
                }
            }
            catch (TaskCanceledException) { };
        }

        private async Task WaitForDropdownToCloseAsync(CancellationToken token)
        {
            while (toolStripComboBoxSearch!.ComboBox.DroppedDown)
            {
                await Task.Delay(100, token);
            }
        }

        private void HandleFilterHistory(string text)
        {
            if (string.IsNullOrWhiteSpace(toolStripComboBoxSearch!.Text) || toolStripComboBoxSearch.SelectionLength > 0)
            {
                return;
            }

            toolStripComboBoxSearch.Items.Remove(text);
            toolStripComboBoxSearch.Items.Insert(0, text);

            while (toolStripComboBoxSearch.Items.Count > _filterHistoryMaxLength)
            {
                toolStripComboBoxSearch.Items.RemoveAt(toolStripComboBoxSearch.Items.Count - 1);
            }

            _historyCollection.Clear();
            _historyCollection.AddRange(toolStripComboBoxSearch.Items.Cast<string>().ToArray());

            toolStripComboBoxSearch.SelectionStart = toolStripComboBoxSearch.Text.Length;
            toolStripComboBoxSearch.SelectionLength = 0;
        }

        private void toolStripButtonClearSearch_Click(object? sender, EventArgs e)
        {
            toolStripComboBoxSearch!.ComboBox.ResetText();
            toolStripComboBoxSearch.Focus();
        }

        private void toolStripButtonHelp_Click(object? sender, EventArgs e)
        {
            MessageBox.Show(SearchFilter.HelpText, "Search Help", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
