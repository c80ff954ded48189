/*
 * Label control whose XAML binds to the object held by the tree node passed to its constructor.
 */
using System.Windows;
using System.Windows.Controls;
using BOSDesignerCommands;
using BOSCommon.Base;
using BOSCommon.Node;
using BOSCommon.Node.Common;
using BOSCommon.Node.Base;

namespace RenriLia.Paradox.Controls
{
    /// <summary>
    /// Interaction logic for AlarmPartitionLabel.xaml
    /// </summary>
    public partial class AlarmPartitionLabel : UserControl
    {
        public AlarmPartitionLabel(INode host)
        {
            InitializeComponent();
            // Set after InitializeComponent, so the loaded XAML's bindings resolve against the
            // node object.
            DataContext = host.NodeObject;
        }
    }
}
