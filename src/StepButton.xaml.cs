/*
 * Wraps a button and passes each click, together with the control itself, to a callback given at
 * construction. On unload the click handler is detached and the callback is dropped.
 */
using System;
using System.Windows;
using System.Windows.Controls;
namespace EmpireOfSmoke
{
    public partial class StepButton : UserControl
    {
        private Action<StepButton> _action;

        public StepButton ( Action<StepButton> a_action )
        {
            if ( a_action == null )
            {
                throw new ArgumentNullException ( "a_action" );
            }
            _action = a_action;
            InitializeComponent ();
            Button.Click += OnClick;
            // Click is attached only here, so once unloaded the button no longer forwards clicks,
            // even if it is loaded again.
            Unloaded += OnUnloaded;
            Visibility = Visibility.Visible;
        }

        private void OnUnloaded ( object a_sender, RoutedEventArgs a_routedEventArgs )
        {
            Button.Click -= OnClick;
            _action = null;
        }

        private void OnClick ( object a_sender, RoutedEventArgs a_routedEventArgs )
        {
            // Passing this lets one callback tell apart the many buttons it serves.
            _action ( this );
        }
    }
}
