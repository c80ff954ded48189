/*
 * ThemeHelper builds a tree of ThemeNodeHostWeb objects that mirrors the node tree under a theme
 * host, as seen by one user. GetTheme fills one web node from the host's node object (path, type,
 * image, text, panel flags or a panel object). It then recurses into the children, leaving out
 * panels and menus the user does not have. GetPanel obtains a panel from a PanelBase node and
 * updates its templates before returning it. The language argument is passed down the recursion
 * but never read.
 */
using System.IO.Compression;
using System.IO;
using System.Security.Cryptography.X509Certificates;

using BOSCommon.Helpers.Namespace;

using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.Node.Interfaces;
using BOSCommon.Node.Object;
using BOSCommon.Data;
using BOSCommon.Object;
using BOSCommon.Object.Attributes;
using System.Xml.Serialization;
using BOSCommon.Helpers;
using BOSCommon.References;
using System.Drawing;
using TelvaZo.Nodes;

namespace TelvaZo.Helpers
{
    public static class ThemeHelper
    {
        /// <summary>
        /// Fills in the themeData passed in and returns that same instance. For a MainNode only
        /// ThemeObject is set beyond the common fields. For MenuNode and StartProgram, the host
        /// name replaces any text taken from IThemePanel.
        /// </summary>
        public static ThemeNodeHostWeb GetTheme(NodeHost themeHost, ThemeNodeHostWeb themeData, System.Globalization.CultureInfo language, string userPath, UserType userType)
        {
            themeData.Path = themeHost.Path;
            themeData.NodeObjectType = themeHost.NodeObject.TypeString;
            
            IThemePanel tInfo = themeHost.NodeObject as IThemePanel;
            if (tInfo != null)
            {
                themeData.Image = tInfo.Image;
                // The text is wrapped by the translation bracket helper with null as the second
                // argument.
                themeData.Text = Translations.TranslationBracketWrapperHelper.Wrap(tInfo.Text, null);
            }
            // A main node carries its panel, fetched through GetPanel, as the ThemeObject.
            if (themeHost.NodeObject is MainNode)
            {
                themeData.ThemeObject = GetPanel(themeHost);
            }
            else
            {
                PanelNode panel = themeHost.NodeObject as PanelNode;
                if (panel != null)
                {
                    themeData.Hidden = panel.Hidden;
                    // Casts the node object again; panel already refers to the same object.
                    themeData.Admin = ((PanelNode)themeHost.NodeObject).Admin;
                }
                else if (themeHost.NodeObject is MenuNode)
                {
                    themeData.Text = Translations.TranslationBracketWrapperHelper.Wrap(themeHost.Name, null);
                    themeData.Image = ((MenuNode)themeHost.NodeObject).Image;
                }
                else if (themeHost.NodeObject is StartProgram)
                {
                    themeData.Text = Translations.TranslationBracketWrapperHelper.Wrap(themeHost.Name, null);
                    themeData.Image = ((StartProgram)themeHost.NodeObject).Image;
                    // A StartProgram node is attached directly as the ThemeObject.
                    themeData.ThemeObject = themeHost.NodeObject;
                }
            }

            // Every child gets a fresh web node. PanelNode and MenuNode children are included only
            // when HasUser returns true for this user path and type; all other node types are
            // always included. Leaving out a panel also leaves out its whole subtree, because the
            // recursion never descends into it. For example, a hidden panel with three menus under
            // it adds nothing to the tree.
            foreach (NodeHost n in themeHost.GetChildren())
            {
                ThemeNodeHostWeb web = new ThemeNodeHostWeb();
                PanelNode panel = n.NodeObject as PanelNode;
                if (panel != null)
                {
                    if (panel.HasUser(userPath, userType))
                    {
                        // The child is filled recursively before it is added, so themeData.Nodes
                        // receives complete subtrees.
                        GetTheme(n, web, language, userPath, userType);
                        themeData.Nodes.Add(web);
                    }
                }
                else
                {
                    MenuNode menu = n.NodeObject as MenuNode;
                    if (menu != null)
                    {
                        if (menu.HasUser(userPath, userType))
                        {
                            GetTheme(n, web, language, userPath, userType);
                            themeData.Nodes.Add(web);
                        }
                    }
                    else
                    {
                        GetTheme(n, web, language, userPath, userType);
                        themeData.Nodes.Add(web);
                    }
                }
            }
            return themeData;
        }

        /// <summary>
        /// The node object is cast to PanelBase, so a node of any other type throws
        /// InvalidCastException.
        /// </summary>
        public static PanelBase GetPanel(NodeHost themeHost)
        {
            PanelBase panel = ((PanelBase)themeHost.NodeObject).GetPanel();
            // Templates are updated on the returned panel before the caller receives it.
            panel.UpdateTemplates();
            return panel;
        }
    }
}
