/*
 * A marker control defined in XAML with no behavior of its own. The constructor loads its markup
 * and makes it visible.
 */
namespace EmpireOfSmoke {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    using System.Windows.Resources;
    
    
    public class CurrentIndicator : UserControl {
        
        /// <summary>
        /// Set by the first InitializeComponent call, so that later calls return without loading
        /// the markup again.
        /// </summary>
        private bool _contentLoaded;
        
        public CurrentIndicator() {
            this.InitializeComponent();
            this.Visibility = Visibility.Visible;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/EmpireOfSmoke;component/UserInterface/CurrentIndicator.xaml", System.UriKind.Relative));
        }
    }
}
