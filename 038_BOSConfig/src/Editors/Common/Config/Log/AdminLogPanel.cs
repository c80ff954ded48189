/*
 * Displays AdminLog records in a grid of four unsortable columns and decides which records pass a
 * search. GenerateColumns creates the columns whose names SetRow uses as cell keys, so the columns
 * must exist before any row is filled. CheckFilter builds a SearchFilter over user, type and
 * message and matches it against the record's values.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BOSCommon.Log.Common;
using BOSCommon.Log.Data;
using BOSCommon.Log.Filters;

namespace BOSConfig.Editors.Common.Config.Log
{
    public class AdminLogPanel : BaseLogPanel
    {
        public override string TableName => AdminLog.TableName;

        public override bool EnableSearch => true;

        public override void GenerateColumns()
        {
            var time = new DataGridViewTextBoxColumn { HeaderText = @"Time", Name = @"Time", Width = 150, SortMode = DataGridViewColumnSortMode.NotSortable };
            var user = new DataGridViewTextBoxColumn { HeaderText = @"User", Name = @"User", Width = 100, SortMode = DataGridViewColumnSortMode.NotSortable };
            var type = new DataGridViewTextBoxColumn { HeaderText = @"Type", Name = @"Type", Width = 100, SortMode = DataGridViewColumnSortMode.NotSortable };
            var message = new DataGridViewTextBoxColumn { HeaderText = @"Message", Name = @"Message", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill, SortMode = DataGridViewColumnSortMode.NotSortable };

            Grid.Columns.AddRange(time, user, type, message);
        }

        /// <summary>
        /// The explicit cast throws if data is not an AdminLog, unlike CheckFilter, which tolerates
        /// other types.
        /// </summary>
        public override void SetRow(LogDataCommon data, DataGridViewRow theRow)
        {
            var item = (AdminLog)data;

            // The row's Tag keeps the record itself, so code reading the row can get back the full
            // entry, not just the shown text.
            theRow.Tag = item;

            theRow.Cells["Time"].Value = item.Time;
            theRow.Cells["User"].Value = item.User;
            theRow.Cells["Type"].Value = item.SourceType;
            theRow.Cells["Message"].Value = item.Message;
        }

        public override bool CheckFilter(LogDataCommon data, string searchString)
        {
            var filter = new SearchFilter();

            // These three keys label the values collected below; a value under another key would
            // not be searched.
            filter.SetSearchCriteria(searchString, ["user", "type", "message"]);

            // Records of any other type are let through rather than hidden.
            if (data is not AdminLog item)
            {
                return true;
            }

            var list = new List<SearchFilterColumnDetails>
            {
                new("user", item.User),
                new("type", item.SourceType.ToString())
            };

            // Message values go through TranslatedValues and are appended under the same "message"
            // key.
            list.AddRange(TranslatedValues("message", item.Message));

            return filter.FilterMatch(list);
        }

        public override string GetDownloadFunctionName()
        {
            return "GetAdminLog";
        }
    }
}
