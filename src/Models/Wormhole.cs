using System;
using System.Windows;
using EmpireOfSmoke.Helpers;

namespace EmpireOfSmoke.Models
{
    /// <summary>
    /// Instances of this class define a wormhole system on the map.
    /// No game pieces can exist in the same location as a Wormhole.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Wormhole ( {Location1} to {Location2} )")]
    public class Wormhole : GameObject
    {
        #region Constructor

        /// <summary>
        /// Initializes this instance given the system to which it is added and
        /// the two systems between which is represents the relationship.
        /// </summary>
        /// <param name="a_map">The owner of this wormhole.</param>
        /// <param name="a_system1">Wormhole end point 1</param>
        /// <param name="a_system2">Wormhole end point 2</param>
        public Wormhole(SystemMap a_map, PlanetSystem a_system1, PlanetSystem a_system2)
        {
            // All three arguments are required; a wormhole with a missing end point could not
            // compute its length.
            if (a_map == null)
                throw new ArgumentNullException("a_map");
            if (a_system1 == null)
                throw new ArgumentNullException("a_system1");
            if (a_system2 == null)
                throw new ArgumentNullException("a_system2");

            Map = a_map;
            System1 = a_system1;
            System2 = a_system2;
            // Length is computed once here; if either system's Location later changes, Location1
            // and Location2 follow it but Length stays at the value from construction.
            Length = PointHelper.Distance(System1.Location, System2.Location);
        }

        #endregion //Constructor

        #region Properties

        /// <summary>
        /// The Map to which this wormhole provides a connection.
        /// </summary>
        public SystemMap Map { get; private set; }
        /// <summary>
        /// Readonly access to the length of this wormhole based on the distance
        /// between its 2 end points.
        /// </summary>
        public double Length { get; private set; }

        /// <summary>
        /// Readonly store for the wormhole end point.
        /// </summary>
        public Point Location1
        {
            // Read through to the system on every call, so the end points always match the
            // systems' current locations.
            get { return System1.Location; }
        }

        /// <summary>
        /// Readonly store for the wormhole end point.
        /// </summary>
        public Point Location2
        {
            get { return System2.Location; }
        }

        /// <summary>
        /// The first end point of this wormhole.
        /// </summary>
        public PlanetSystem System1 { get; private set; }

        /// <summary>
        /// The second end point of this wormhole.
        /// </summary>
        public PlanetSystem System2 { get; private set; }
        #endregion //Properties
    }
}
