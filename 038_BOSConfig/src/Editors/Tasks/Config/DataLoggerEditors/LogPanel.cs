/*
 * Shows a node's log as grid rows, in one of two layouts chosen by whether the node's type string
 * contains "Analog". Analog nodes get Time and Value; any other node is treated as a counter with
 * Time, Delta, Total and Value. Host must be set before AddColumns, DownloadData or SetLogItemRow,
 * because each of them reads it. DownloadData calls the host function named by
 * GetDownloadFunctionName with the current filter and turns the result into LogDataBase items.
 * ShowLogItems then adds one row per item. ClearLog asks the host to delete all data and reloads
 * through the base class's GetData(true).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BOSCommon;
using BOSCommon.Node.Common;
using RenriLia.Tasks.Common.DataLogger;
using BOSCommon.Log.Common;
using BOSConfig.Editors.Common.Config.Log;
using UICommon.Editors;

namespace BOSConfig.Editors.Tasks.Config.DataLoggerEditors
{
    public class LogPanel : BaseLogPanel
    {
        private ToolStripButtonSvg toolStripButtonRecord;
        private ToolStripButtonSvg toolStripButtonDebug;
        private ToolStrip toolStrip3;

        public override bool EnableSearch => false;

        /// <summary>
        /// Empty here; columns come from AddColumns, which DataPanel calls after assigning Host.
        /// </summary>
        public override void GenerateColumns()
        {

        }

        public void AddColumns()
        {
            var inputTime = new DataGridViewTextBoxColumn
            {
                HeaderText = "Time",
                Name = "Time",
                Width = 150,
            };
            var value = new DataGridViewTextBoxColumn
            {
                HeaderText = "Value",
                Name = "Value",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
            };

            // This substring test is repeated in DownloadData and SetLogItemRow, and all three must
            // agree or the casts and cell names fail.
            if (Host.NodeObject.TypeString.Contains("Analog"))
            {
                // In the analog layout Value fills the remaining width. In the counter layout
                // Time, Delta and Total are 150 pixels each and Value fills the rest.
                Grid.Columns.AddRange([inputTime, value]);
            }
            else
            { 
                var delta = new DataGridViewTextBoxColumn
                {
                    HeaderText = "Delta",
                    Name = "Delta",
                    Width = 150,
                };
                var total = new DataGridViewTextBoxColumn
                {
                    HeaderText = "Total",
                    Name = "Total",
                    Width = 150,
                };

                Grid.Columns.AddRange([inputTime, delta, total, value]);
            }
        }

        private bool mMonitor = false;
        private bool mDebug = false;
        public NodeHost Host;
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        public override void DownloadData()
        {
            List<LogDataBase> newList = [];
            if (Host.NodeObject.TypeString.Contains("Analog"))
            { 
                // The cast succeeds only if the host returns exactly a List of the matching item
                // type; any other type throws InvalidCastException. Each item is then upcast so
                // both kinds can share ShowLogItems.
                newList = ((List<RenriLia.Tasks.Common.DataLogger.AnalogLogItem>)Host.CallFunction(GetDownloadFunctionName(), CurrentFilter))
                    .Select(x => (LogDataBase)x
                    ).ToList();
            }
            else
            {
                newList = ((List <CounterLogItem>)Host.CallFunction(GetDownloadFunctionName(), CurrentFilter))
                .Select(x => (LogDataBase)x
                ).ToList();
            }

            ShowLogItems(newList);
        }

        public override void ClearLog()
        {
            Host.CallFunction("DeleteAllData");
            GetData(true);
        }

        public void ShowLogItems(List<LogDataBase> list)
        {

            foreach (LogDataBase x in list)
            {
                // Rows.Add returns the index of the new empty row, and that index is used to fetch
                // the row to fill.
                var i = Grid.Rows.Add();

                SetLogItemRow(x, dataGridViewEvents.Rows[i]);
            }
        }

        /// <summary>
        /// The Tag keeps the source item on the row. For example, a counter item with Delta 5 and
        /// Total 120 fills those two cells with 5 and 120, besides Time and Value.
        /// </summary>
        public void SetLogItemRow(LogDataBase data, DataGridViewRow theRow)
        {
            if (Host.NodeObject.TypeString.Contains("Analog"))
            {
                AnalogLogItem analogLogItem = (AnalogLogItem)data;
                theRow.Tag = analogLogItem;
                theRow.Cells["Time"].Value = analogLogItem.Time;
                theRow.Cells["Value"].Value = analogLogItem.Value;
            }
            else
            {
                CounterLogItem counterLogItem = (CounterLogItem)data;
                theRow.Tag = counterLogItem;
                theRow.Cells["Time"].Value = counterLogItem.Time;
                theRow.Cells["Value"].Value = counterLogItem.Value;
                theRow.Cells["Delta"].Value = counterLogItem.Delta;
                theRow.Cells["Total"].Value = counterLogItem.Total;
            }
        }

        /// <summary>
        /// DownloadData uses this as the name of the host function that returns the log items.
        /// </summary>
        public override string GetDownloadFunctionName()
        {
            return "GetLogData";
        }
    }
}
