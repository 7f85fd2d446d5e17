using System;
using System.Windows.Controls;
using System.Windows;

namespace EmpireOfSmoke
{
	public partial class TargetButton : UserControl
	{
        /// <summary>
        /// Instance variables
        /// </summary>
		private Action<TargetButton>		_action;

        /// <summary>
        /// Initializes a new instance
        /// </summary>
		public TargetButton(Action<TargetButton> a_action)
		{
            if (a_action == null)
                throw new ArgumentNullException("a_action");

            // Kept until unload; the action is dropped then so the button no longer holds the
            // battle screen.
            _action = a_action;

            this.InitializeComponent();

            // The click is wired up after InitializeComponent, which creates Button.
            Button.Click    += OnClick;
            Unloaded        += OnUnloaded;

            Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Removes bindings for button
        /// </summary>
        private void OnUnloaded(object a_sender, RoutedEventArgs a_routedEventArgs)
        {
            // Unhooked on unload so a removed button no longer fires; only Click is detached here.
            Button.Click    -= OnClick;

            _action = null;
        }

        /// <summary>
        /// Raised when user clicks the target button
        /// </summary>
        /// <param name="a_sender">The event sender</param>
        /// <param name="a_routedEventArgs">The event arguments</param>
        private void OnClick(object a_sender, RoutedEventArgs a_routedEventArgs)
        {
            // Only reached while loaded, since unloading detaches this handler before the action
            // is cleared.
            _action(this);        
        }
	}
}
