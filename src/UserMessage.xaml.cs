/*
 * A child-window dialog that shows a title and message text supplied by the caller.
 */
namespace EmpireOfSmoke {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    using System.Windows.Resources;
    
    
    public class UserMessage : ChildWindow {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.TextBlock Message;
        
        private bool _contentLoaded;
        
        public UserMessage(string a_title, string a_message) {
            // This call must come first because Message stays null until InitializeComponent looks
            // it up by name.
            this.InitializeComponent();
            this.Title = a_title;
            Message.Text = a_message;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/EmpireOfSmoke;component/UserMessage.xaml", System.UriKind.Relative));
            LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            Message = ((System.Windows.Controls.TextBlock)(this.FindName("Message")));
        }
    }
}
