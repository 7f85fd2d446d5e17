/*
 * Routes a PropertyChanged source's notifications to callbacks registered per property name. Each
 * notification reads the property's current value by reflection. The callback registered for that
 * name then gets the target and that value. The subscription starts in the constructor and ends in
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace EmpireOfSmoke.Helpers
{
    public class PropertyNotifier : IDisposable
    {
        private readonly INotifyPropertyChanged _target;
        readonly Dictionary<string, Action<object, object>> _handlers = new Dictionary<string, Action<object, object>> ();
        public PropertyNotifier ( INotifyPropertyChanged a_target )
        {
            if ( a_target == null )
            {
                throw new ArgumentNullException ( "a_target" );
            }
            _target = a_target;
            _target.PropertyChanged += OnTargetPropertyChanged;
        }

        public PropertyNotifier ( INotifyPropertyChanged a_target, string a_propertyName, Action<object, object> a_handler )
            : this ( a_target )
        {
            RegisterHandler ( a_propertyName, a_handler );
        }

        public void RegisterHandler ( string a_propertyName, Action<object, object> a_handler )
        {
            // Each name holds one handler, and registering a name again replaces the earlier one.
            _handlers[a_propertyName] = a_handler;
        }

        private void OnTargetPropertyChanged ( object sender, PropertyChangedEventArgs e )
        {
            Type type = _target.GetType ();
            if ( type == null ) return;

            // A null name is looked up as empty, which finds no property, so notifications for all
            // properties end here.
            PropertyInfo propertyInfo = type.GetProperty ( e.PropertyName ?? string.Empty );
            if ( propertyInfo == null ) return;
            // The value is read from the sender, but the handler below is given the stored target.
            object value = propertyInfo.GetValue ( sender, null );

            // Properties with no handler are still read by reflection before they are ignored.
            if ( _handlers.ContainsKey ( e.PropertyName ) )
            {
                _handlers[e.PropertyName] ( _target, value );
            }
        }

        public void Dispose ()
        {
            _target.PropertyChanged -= OnTargetPropertyChanged;
        }
    }
}
