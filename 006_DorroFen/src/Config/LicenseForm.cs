/*
 * Shows a node's license in a property grid and offers toolbar actions chosen by its status.
 * LoadPanel keeps the node, fetches the license with GetLicense and calls RefreshView, which hides
 * the four action buttons, tells the node's config whether the status is not Ok, binds the grid
 * and reveals buttons for that status. Refresh replaces the license via RefreshLicense and
 * redraws, while the other buttons open links built from the current license. LoadPanel must run
 * before any click, since every handler reads the fields it sets.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using BOSCommon.Config;
using BOSConfig.Editors.Common.Config.Editors;
using BOSCommon.Node.Common;
using BOSCommon.Data;
using BOSCloud.Data;
using BOSCloud.Enums;

namespace DorroFen.Config {
    public partial class LicenseForm : Form {
        private NodeHost mNode;
        private License2 mLicense;

        public LicenseForm() {
            InitializeComponent();
        }

        public void LoadPanel(NodeHost selectedObject) {
            mNode    = selectedObject;
            mLicense = (License2)mNode.CallFunction("GetLicense");

            RefreshView();
        }

        public void RefreshView() {
            // A null license leaves the grid and buttons as they were and also skips the status
            // report to the config.
            if (mLicense == null) {
                return;
            }

            // Hiding all four first lets the switch reveal only the buttons for the current
            // status; otherwise a refresh would keep buttons from the previous status.
            toolStripButtonUpgrade.Visible  = false;
            toolStripButtonUpdate.Visible   = false;
            toolStripButtonRegister.Visible = false;
            toolStripButtonReport.Visible   = false;

            mNode.Config.UpdateLicenseStatus(mLicense.LicenseStatus != License2Status.Ok);

            propertyGrid1.SelectedObject = mLicense;

            // Any status not matched here leaves just Refresh among the buttons.
            switch (mLicense.LicenseStatus) {
                case License2Status.NotRegistered:
                    toolStripButtonRegister.Visible = true;
                    break;

                case License2Status.Ok:
                    toolStripButtonUpgrade.Visible = true;
                    toolStripButtonUpdate.Visible  = true;
                    break;

                case License2Status.NotValid:
                    toolStripButtonUpgrade.Visible = true;
                    toolStripButtonUpdate.Visible  = true;
                    break;

                case License2Status.Expired:
                    toolStripButtonReport.Visible = true;
                    break;

                case License2Status.Disabled:
                    toolStripButtonReport.Visible = true;
                    break;

                case License2Status.Invalid:
                    toolStripButtonReport.Visible = true;
                    break;
            }
        }

        private void toolStripButtonRegister_Click(object sender, EventArgs e) {
            Process.Start(Building.GetRegisterControllerLink(mLicense));
        }

        private void buttonUpgradeLicense_Click(object sender, EventArgs e) {
            Process.Start(Building.GetLicenseRequestLink(mLicense));
        }

        private void toolStripButtonClaim_Click(object sender, EventArgs e) {
            Process.Start(Building.GetUpdateControllerLink(mLicense));
        }

        private void toolStripButtonRefresh_Click(object sender, EventArgs e) {
            mLicense = (License2)mNode.CallFunction("RefreshLicense");

            RefreshView();
        }

        private void toolStripButtonReport_Click(object sender, EventArgs e) {
            Process.Start(Building.GetLicenseErrorReportLink(mLicense));
        }
    }
}
