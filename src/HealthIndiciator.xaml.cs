/*
 * Shows a reserve stat as a filled shape whose colour tracks the stat's percent. The constructor
 * paints once so the shape is coloured before it is ever loaded. The control listens to the stat's
 * change event only while it is loaded and repaints on load and on each change. A full stat is
 * transparent, an empty one is dark grey, and any value in between gets a hue from the HSL helper.
 */
using EmpireOfSmoke.Helpers;
using EmpireOfSmoke.Primitives;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace EmpireOfSmoke
{
    public partial class HealthIndiciator : UserControl
    {
        private readonly ReserveStat _stat;

        public HealthIndiciator ( ReserveStat a_stat )
        {
            if ( a_stat == null )
            {
                throw new ArgumentNullException ( "a_stat" );
            }
            _stat = a_stat;
                    
            InitializeComponent ();
            
            Visibility = Visibility.Visible;

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            
            UpdateColor ();
        }

        private void OnLoaded ( object sender, RoutedEventArgs e )
        {
            // The subscription is made here and undone on unload, so an unloaded control is not
            // kept updating by the stat; repainting catches changes made while unloaded.
            _stat.StatChanged += OnStatChanged;
            UpdateColor ();
        }

        private void OnUnloaded ( object sender, RoutedEventArgs e )
        {
            _stat.StatChanged -= OnStatChanged;
        }

        private void OnStatChanged ( object a_sender, EventArgs a_eventArgs )
        {
            UpdateColor ();
        }

        void UpdateColor ()
        {
            if ( _stat.Percent >= 1 )
            {
                Color.Fill = new SolidColorBrush ( System.Windows.Media.Colors.Transparent );
            }
            else if ( _stat.Percent <= 0 )
            {
                Color.Fill = new SolidColorBrush ( System.Windows.Media.Color.FromArgb ( 255, 65, 65, 65 ) );
            }
            else
            {
                // Hue runs from 0 at empty to 125 at full. For example, Percent 0.5 gives hue
                // 62.5, saturation 1 and lightness 0.5, which comes out as RGB 244, 255, 0.
                Color.Fill = new SolidColorBrush ( ColorHelpers.FromAhls ( 1, _stat.Percent * 125.0, 1, 0.5 ) );
            }
        }
    }
}
