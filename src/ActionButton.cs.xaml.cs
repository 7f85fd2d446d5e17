/*
 * A user control that wraps a button defined in XAML and calls a callback given by the caller,
 * passing the control itself, on each click. When the control unloads, it drops both the click
 * subscription and the callback.
 */
namespace EmpireOfSmoke {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    using System.Windows.Resources;
    
    
    public class ActionButton : UserControl {
        
        /// <summary>
        /// The callback given to the constructor; it is set to null on unload so the control stops
        /// holding it.
        /// </summary>
        private System.Action<ActionButton> _action;
        internal System.Windows.Controls.Button Button;
        private bool _contentLoaded;
        
        public ActionButton(System.Action<ActionButton> a_action) {
            if ((a_action == null)) {
                throw new System.ArgumentNullException("a_action");
            }
            _action = a_action;
            // InitializeComponent must run first because it assigns the Button field through
            // FindName. Subscribing before it would dereference null.
            this.InitializeComponent();
            Button.Click += OnClick;
            this.Unloaded += this.OnUnloaded;
            this.Visibility = Visibility.Visible;
        }
        
        private void OnUnloaded(object a_sender, RoutedEventArgs a_routedEventArgs) {
            Button.Click -= OnClick;
            _action = null;
        }
        
        private void OnClick(object a_sender, RoutedEventArgs a_routedEventArgs) {
            _action(this);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/EmpireOfSmoke;component/UserInterface/ActionButton.xaml", System.UriKind.Relative));
            Button = ((System.Windows.Controls.Button)(this.FindName("Button")));
        }
    }
}
