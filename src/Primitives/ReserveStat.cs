using System;
using System.ComponentModel;
using EmpireOfSmoke.Annotations;

namespace EmpireOfSmoke.Primitives
{
    /// <summary>
    /// This data type represents "Health". It contains notification flags in order to
    /// determine when health falls to zero. Classes can listen for
    /// these events and not have to expose their hitpoints member at all. Rather, they
    /// can simply keep track of the type and/or value for this class instance.
    /// </summary>
    public class ReserveStat : INotifyPropertyChanged
    {
        #region Fields
        // Maximum value we can receive.
        private int _nMaximum = 100;

        // Value we start out "filled up" with.
        private int _nValue = 100;

        // This event is a "pass through" event when the Value gets down to 0.
        public event EventHandler CurrentHitsZero;

        // Fires when the stat changes
        public event EventHandler StatChanged;

        // Fires when a member changes
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ReserveStat"/> class with standard
        /// 100 hit points.
        /// </summary>
        public ReserveStat()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReserveStat"/> class with specific
        /// hit point value.
        /// </summary>
        /// <param name="a_nMaximum">The maximum allow points for this instance.</param>
        public ReserveStat(int a_nMaximum)
            : this()
        {
            // Value keeps its default of 100, clamped to a maximum below that.
            _nMaximum = a_nMaximum;
            _nValue = Math.Min(_nValue, _nMaximum);
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// The maximum allowable hit points for this instance.
        /// </summary>
        public int Maximum
        {
            get { return _nMaximum; }
            set
            {
                if (_nMaximum != value)
                {
                    _nMaximum = value;

                    // Shrinking Maximum clamps Value through its setter, so a Value change and
                    // CurrentHitsZero are raised as for any other change.
                    Value = Math.Min(_nValue, Maximum);

                    RaisePropertyChanged("Maximum");

                    RaiseStatChanged();
                }
            }
        }

        /// <summary>
        /// The current hit point value clamped between 0 and Maximum
        /// </summary>
        public int Value
        {
            get { return _nValue; }
            set
            {
                var oldValue = _nValue;
                _nValue = value;

                // Value is clamped to the range 0 to Maximum before comparing, so setting it out
                // of range still leaves a valid value.
                _nValue = Math.Min(_nValue, Maximum);
                _nValue = Math.Max(_nValue, 0);

                if (oldValue != _nValue)
                {
                    RaisePropertyChanged("Value");
                    RaiseStatChanged();

                    // CurrentHitsZero fires on every real change that ends at or below zero, not
                    // only on a drop from a positive value; setting 0 while already 0 fires
                    // nothing.
                    if (_nValue <= 0) // Don't make this more efficient.  If you know an efficient way to catch when it drops from 1 to 0, be my guest.
                        RaiseCurrentHitsZero();
                }
            }
        }

        /// <summary>
        /// The 0 to 1 inclusive percentage equal to Value / Maximum.
        /// </summary>
        public double Percent
        {
            // A Maximum of zero makes this NaN or infinity instead of a fraction.
            get { return ((double)Value / Maximum); }
        }

        /// <summary>
        /// This simply returns if the instance's value is at most 0. Would be OCD if you used this... More efficient to compare hit points.
        /// </summary>
        public bool IsEmpty
        {
            get { return _nValue <= 0; }
        }

        #endregion // Properties

        #region Methods
        /// <summary>
        /// Performs an addition, gaining hitpoints by percentage. The result is still clamped
        /// to the maximum.
        /// </summary>
        /// <param name="a_percent">0 - N% normal, but doesn't have to be so.</param>
        public void IncreaseByPercent(double a_percent)
        {
            // The gain is capped at one full Maximum and then clamped; e.g. Maximum 100 at 0.25
            // adds 25, and 3.0 adds only 100. A negative percent lowers the value.
            Value += Math.Min((int)(Maximum * a_percent), Maximum);
        }

        /// <summary>
        /// Convenience method, restores the value to the maximum.
        /// </summary>
        public void Fill()
        {
            Value = Maximum;
        }

        #region Raise Methods

        /// <summary>
        /// Invoke listeners for value 0 event.
        /// </summary>
        private void RaiseCurrentHitsZero()
        {
            if (CurrentHitsZero != null)
                CurrentHitsZero(this, EventArgs.Empty);
        }

        /// <summary>
        /// Invoke listeners for an event of this magnitude.
        /// </summary>
        private void RaiseStatChanged()
        {
            if (StatChanged != null)
                StatChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Used to invoke a member change, it's virtual so it can be overridden for specific
        /// advanced implementations and can be forwarded to or the like.
        /// </summary>
        /// <param name="a_propertyName">Name of the property that changed.</param>
        [NotifyPropertyChangedInvocator]
        protected virtual void RaisePropertyChanged(string a_propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(a_propertyName));
        }

        #endregion // Raise Methods
        #endregion // Methods
    }
}
