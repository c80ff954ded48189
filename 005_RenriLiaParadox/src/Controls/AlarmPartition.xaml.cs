using System.Windows.Controls;
using BOSDesignerCommands;
using BOSCommon.Base;
using BOSCommon.Node;
using BOSCommon.Node.Common;
using BOSCommon.Node.Base;

namespace RenriLia.Paradox.Controls
{
    // For the user interface in the project tree logic for the displayed icons and the binding is performed in this class.
    /// <summary>
    /// Interaction logic for AlarmPartition.xaml
    /// </summary>
    public partial class AlarmPartition : UserControl
    {

        #region Constructors

        public AlarmPartition(INode host)
        {
            InitializeComponent();
            // Binds the control to the node's object so the XAML can show that partition's values.
            DataContext = host.NodeObject;
        }

        #endregion Constructors

        private void ImageButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The click runs only when the data context is a function command. Otherwise it is
            // ignored.
            if (DataContext is BOSDesignerCommands.FunctionCommand f)
            {
                f.Execute(null);
            }
        }
    }
}
