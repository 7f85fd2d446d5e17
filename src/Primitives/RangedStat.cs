using System;
using System.ComponentModel;
using EmpireOfSmoke.Annotations;

namespace EmpireOfSmoke.Primitives
{
    /// <summary>
    /// Different than the `ReserveStat` class, this one actually has two ranged values.
    /// One being minimum bounds, the other being maximum bounds. This also implements
    /// the `INotifyPropertyChanged` interface so you can produce an event whenever
    /// the stat is modified. Used for combat information.
    /// </summary>
    public class RangedStat : INotifyPropertyChanged
    {
        #region Fields

        // Sentinel used as a "null" object for this class.
        public static readonly RangedStat Empty = new RangedStat(0, 0);

        // Maximum bound
        private int _nMaximum = 10;

        // Minimum bound
        private int _nMinimum = 5;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// <see cref="RangedStat"/> class (via chaining) with positive bounds.
        /// </summary>
        public RangedStat()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RangedStat"/> class with specific
        /// bounds already set.
        /// </summary>
        /// <param name="a_nMinimum">
        /// The minimum bound.
        /// </param>
        /// <param name="a_nMaximum">
        /// The maximum bound.
        /// </param>
        public RangedStat(int a_nMinimum, int a_nMaximum)
            : this()
        {
            // The parameterless constructor runs first, so its defaults of 5 and 10 are
            // overwritten; these bounds are not checked, so a minimum above the maximum is kept as
            // given.
            _nMinimum = a_nMinimum;
            _nMaximum = a_nMaximum;
        }

        #endregion // Constructors

        #region Events

        /// <summary>
        /// Fires whenever the object is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion // Events

        #region Properties

        /// <summary>
        /// Determines the maximum boundary for this value
        /// </summary>
        public int Maximum
        {
            get { return _nMaximum; }
            set
            {
                // Empty is shared by every user, so changing it would change all of them; setters
                // refuse it.
                if (ReferenceEquals(this, Empty))
                    throw new InvalidOperationException("## RangedStat.set_Maximum: Cannot set a property on RangedStat.Empty!");

                if (_nMaximum != value)
                {
                    _nMaximum = value;

                    RaisePropertyChanged("Maximum");

                    // Lowering Maximum below Minimum drags Minimum down with it, which raises a
                    // second PropertyChanged for Minimum; e.g. 5 to 10 set to Maximum 3 becomes 3
                    // to 3.
                    if (Maximum < Minimum)
                        Minimum = Maximum;
                }
            }
        }

        /// <summary>
        /// Determines the minimum boundary for this value
        /// </summary>
        public int Minimum
        {
            get { return _nMinimum; }
            set
            {
                if (ReferenceEquals(this, Empty))
                    throw new InvalidOperationException("## RangedStat.set_Minimum: Cannot set a property on RangedStat.Empty!");

                if (_nMinimum != value)
                {
                    _nMinimum = value;

                    RaisePropertyChanged("Minimum");

                    // Raising Minimum above Maximum pushes Maximum up too, which keeps Minimum no
                    // greater than Maximum after any setter.
                    if (Minimum > Maximum)
                        Maximum = Minimum;
                }
            }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Given an instance of Random, use this instance of this class to generate a
        /// random number between the min and max bounds...beware of out of bounds
        /// exceptions though.
        /// </summary>
        /// <param name="a_random">
        /// The random number generator.
        /// </param>
        /// <returns>
        /// A random <see cref="int"/> evaluated from the Minimum (inclusive) to the
        /// Maximum (exclusive).
        /// </returns>
        public int GetRandom(Random a_random)
        {
            // Random.Next excludes the upper bound, so Maximum itself is never returned; with
            // equal bounds it returns Minimum, and a Minimum above Maximum makes it throw.
            return a_random.Next(Minimum, Maximum);
        }

        /// <summary>
        /// Using an instance of this class, generate a random number using this instance's
        /// bounds.
        /// </summary>
        /// <returns>
        /// A random <see cref="int"/> using the bounds for this instance of the class.
        /// </returns>
        public int GetRandom()
        {
            // Each call creates a new Random, so calls in quick succession can return the same
            // numbers; pass a shared instance when that matters.
            return GetRandom(new Random());
        }

        /// <summary>
        /// Displays formatted ranges (does not reveal the equality of the bounds though).
        /// </summary>
        /// <returns>
        /// A string representation of this instance's values.
        /// </returns>
        public override string ToString()
        {
            // Any range with both bounds at or below zero, including Empty, shows as "0".
            if (Minimum <= 0 && Maximum <= 0)
                return "0";

            return string.Format("{0} to {1}", Minimum, Maximum);
        }

        /// <summary>
        /// Handles adding one <see cref="RangedStat"/> object with another.
        /// </summary>
        /// <param name="a_first">First one.</param>
        /// <param name="a_second">Second one.</param>
        /// <returns>A new <see cref="RangedStat"/> object with the aggregate of the input numbers.</returns>
        public static RangedStat operator +(RangedStat a_first, RangedStat a_second)
        {
            return new RangedStat(
                a_first.Minimum + a_second.Minimum,
                a_first.Maximum + a_second.Maximum);
        }

        /// <summary>
        /// Handles subtracting one <see cref="RangedStat"/> object with another.
        /// </summary>
        /// <param name="a_first">First one (the one that will become out).</param>
        /// <param name="a_second">Second one (the one that will subtract from the first).</param>
        /// <returns>A new <see cref="RangedStat"/> object with the input numbers subtracted one from the other.</returns>
        public static RangedStat operator -(RangedStat a_first, RangedStat a_second)
        {
            // Differences are floored at 0 for the minimum and 1 for the maximum; e.g. 5 to 10
            // minus 8 to 12 gives 0 to 1. The result can still have a minimum above its maximum.
            return new RangedStat(
                Math.Max(a_first.Minimum - a_second.Minimum, 0),
                Math.Max(a_first.Maximum - a_second.Maximum, 1));
        }

        #region Raise Methods

        /// <summary>
        /// Assuming someone defines this member in an instance of this class, call it with
        /// this event that the property has been changed.
        /// </summary>
        /// <param name="a_propertyName">The property name, if this is null, I don't know what you're ditching.</param>
        [NotifyPropertyChangedInvocator]
        protected virtual void RaisePropertyChanged(string a_propertyName)
        {
            // The handler is read twice; this relies on handlers being added and removed on the
            // same thread as the raise.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(a_propertyName));
        }

        #endregion // Raise Methods

        #endregion // Methods
    }
}
