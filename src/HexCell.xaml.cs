/*
 * A hex cell control that only loads its markup and makes itself visible.
 */
using EmpireOfSmoke.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace EmpireOfSmoke
{
    public partial class HexCell : UserControl
    {
        public HexCell ()
        {
            InitializeComponent ();
            Visibility = Visibility.Visible;
        }
    }
}
