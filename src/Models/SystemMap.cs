/*
 * Builds a random star map once, inside the constructor. Systems are scattered over a 150 by 100
 * area with a minimum spacing, bonuses from AwardService go to distinct random systems, and then
 * non-crossing wormholes are added between nearby pairs. The order matters, because ConnectSystems
 * reads the system list that GenerateSystems fills. After that the lists are exposed only as
 * read-only views, and the public methods look up neighbours and connecting wormholes or pass
 * Refresh on to every system.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using EmpireOfSmoke.Helpers;
using EmpireOfSmoke.Models.Awards;
using System.Windows;

namespace EmpireOfSmoke.Models
{
    /// <summary>
    /// Внутреннее представление карты системы
    /// </summary>
    public class SystemMap
    {
        #region Private Fields

        /// <summary>
        /// Filled only during construction; the public properties wrap these lists in read-only
        /// views.
        /// </summary>
        private readonly List<PlanetSystem> _systems = new List<PlanetSystem>();
        private readonly List<Wormhole> _wormholes = new List<Wormhole>();

        #endregion

        #region Public Constructors

        public SystemMap(int a_density)
        {
            GenerateSystems(a_density);
            ConnectSystems();
        }

        #endregion

        #region Public Properties

        public ReadOnlyCollection<PlanetSystem> Systems
        {
            get { return _systems.AsReadOnly(); }
        }

        public ReadOnlyCollection<Wormhole> Wormholes
        {
            get { return _wormholes.AsReadOnly(); }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The minimum spacing is 125 divided by one more than the rounded-up square root of the
        /// requested count. For a_density 10 that is ceil(3.16) = 4, so 125 / 5 = 25 units.
        /// </summary>
        private void GenerateSystems(int a_density)
        {
            var rnd = Game.Random;

            var spacing = Math.Sqrt(a_density);
            spacing = Math.Ceiling(spacing);
            spacing = 125.0d / (spacing + 1.0d);

            // Each system gets its own count of rejected positions. Once that count exceeds
            // a_density the system is skipped, so the map can end up with fewer systems than
            // requested.
            for (var i = 0; i < a_density; i++)
            {
                var isOk = false;
                var tries = 0;
                while (!isOk)
                {
                    var planetSystemLocation = new Point();
                    planetSystemLocation.X = rnd.NextDouble()*150;
                    planetSystemLocation.Y = rnd.NextDouble()*100;
                    // A deferred query that Any re-runs against the systems placed so far.
                    var tooClose = (from s in _systems
                                    where PointHelper.Distance(s.Location, planetSystemLocation) < spacing
                                    select s);

                    if (tooClose.Any())
                    {
                        tries++;
                        if (tries > a_density)
                        {
                            break;
                        }
                    }
                    else
                    {
                        var system = new PlanetSystem(this, planetSystemLocation);
                        _systems.Add(system);

                        isOk = true;
                    }
                }
            }
		
            // Each bonus goes to a different random system, which then leaves the pool. The loop
            // stops when either bonuses or systems run out, so extra bonuses stay unassigned and
            // extra systems get no OccupyBonus.
            var stack = new Stack<Bonus>(AwardService.GetBonuses());
            var systemsWithoutBonus = _systems.ToList();

            while (stack.Any() && systemsWithoutBonus.Any())
            {
                var nextIndex = Game.Random.Next(systemsWithoutBonus.Count);
                var system = systemsWithoutBonus[nextIndex];
                systemsWithoutBonus.RemoveAt(nextIndex);

                var bonus = stack.Pop();
                system.OccupyBonus = bonus;
            }
        }

        private void ConnectSystems()
        {
            #region Initial

            // With no systems there is nothing to connect, and the reach formula below would use a
            // count of zero.
            if (!Systems.Any())
                return;

            var rnd = Game.Random;
            var limit = Math.Sqrt(Systems.Count);
            limit = Math.Ceiling(limit);
            // The reach is twice the placement spacing, but it uses the actual system count, which
            // may be below the requested density. With 10 systems it is 25 × 2 = 50.
            limit = (125.0d / (limit + 1.0d)) * 2.0d;

            // Holds the systems that may still gain a wormhole. A system stays here after a
            // successful link and is dropped only when no candidate is left. Each pass therefore
            // either adds a wormhole or shrinks this list, and the Connected check caps the number
            // of wormholes, so the loop ends.
            var notConnected = new List<PlanetSystem>(Systems);

            #endregion

            while (notConnected.Any())
            {
                Wormhole wormhole = null;

                var nextFirst = rnd.Next(notConnected.Count);
                var first = notConnected[nextFirst];

                // Candidates are other systems within reach that are not yet linked to this one.
                var second = Systems.Where(q => !ReferenceEquals(q, first) && PointHelper.Distance(q.Location, first.Location) < limit && !Connected(q, first)).ToList();
                if (!second.Any())
                {
                    notConnected.Remove(first);
                } else {
                    while (second.Any())
                    {
                        var nextSecond = rnd.Next(second.Count);
                        var sec = second[nextSecond];

                        // The tentative wormhole is built before the crossing test and is added to
                        // the list only if no existing wormhole crosses it.
                        wormhole = new Wormhole(this, first, sec);

                        var intersects = from q in Wormholes
                                         where Intersects(q, wormhole)
                                         select q;

                        if (intersects.Any())
                        {
                            second.Remove(sec);
                            wormhole = null;
                        }
                        else
                        {
                            break;
                        }
                    }

                    // Null here means every candidate crossed an existing wormhole.
                    if (wormhole == null)
                    {
                        notConnected.Remove(first);
                    } else
                        _wormholes.Add(wormhole);
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Yields the far end of each wormhole that touches the system; a system with no wormholes
        /// yields an empty sequence.
        /// </summary>
        public IEnumerable<PlanetSystem> GetConnectedSystems(PlanetSystem a_system)
        {
            return Wormholes.Where(wormhole => wormhole.System1 == a_system || wormhole.System2 == a_system)
                .Select(wormhole => wormhole.System1 == a_system ? wormhole.System2 : wormhole.System1);
        }

        /// <summary>
        /// Matches the pair in either orientation and returns null when the two systems are not
        /// linked.
        /// </summary>
        public Wormhole GetConnectingWormhole(PlanetSystem a_system1, PlanetSystem a_system2)
        {
            return Wormholes.Where(wormhole => (wormhole.System1 == a_system1 && wormhole.System2 == a_system2) || (wormhole.System1 == a_system2 && wormhole.System2 == a_system1)).FirstOrDefault();
        }
        #endregion

        public void Refresh()
        {
            foreach (var system in Systems)
            {
                system.Refresh();
            }
        }
        #region Private Methods

        /// <summary>
        /// Treats both wormholes as segments between their systems' locations. Identical endpoints
        /// in either order count as crossing, while sharing a single endpoint does not, so
        /// wormholes may meet at a system. Otherwise the segments cross when each one's endpoints
        /// lie on opposite sides of the other, and the later checks handle collinear triples with
        /// GetOnSegment.
        /// </summary>
        private bool Intersects(Wormhole a_first, Wormhole a_second)
        {
            var p1 = a_first.System1.Location;
            var p2 = a_first.System2.Location;
            var q1 = a_second.System1.Location;
            var q2 = a_second.System2.Location;

            var o1 =  GetOrientation(p1, p2, q1);
            var o2 =  GetOrientation(p1, p2, q2);
            var o3 =  GetOrientation(q1, q2, p1);
            var o4 =  GetOrientation(q1, q2, p2);

			if (p1 == q1 && p2 == q2 || p1 == q2 && p2 == q1) return true;

			if (p1 == q1) return false;
			if (p1 == q2) return false;
			if (p2 == q1) return false;
			if (p2 == q2) return false;
			
			if (o1 != o2 && o3 != o4)
				return true;

			if (o1 ==  0 && GetOnSegment(p1, q1, p2) && p2 != p1 && p2 != q1)
                return true;

			if (o2 ==  0 && GetOnSegment(p1, q2, p2) && p2 != p1 && p2 != q1)
                return true;

			if (o3 ==  0 && GetOnSegment(q1, p1, q2) && q2 != p1 && q2 != q1)
                return true;

			if (o4 ==  0 && GetOnSegment(q1, p2, q2) && q2 != p1 && q2 != q1)
                return true;

            return false; // Doesn't fall in any of the above cases 
        }

        /// <summary>
        /// Returns the sign of a cross product of the two edges. For (0,0), (1,0), (1,1) the value
        /// is 0·0 − 1·1 = −1, which gives 2. The zero test is exact, so only exactly collinear
        /// points return 0.
        /// </summary>
        private int GetOrientation(Point a_first, Point a_second, Point a_third)
        {
            var val = (a_second.Y - a_first.Y)*(a_third.X - a_second.X) - (a_second.X - a_first.X)*(a_third.Y - a_second.Y);
            if (val == 0)
                return 0; // коллинеарны
            return val > 0 ? 1 : 2; // по или против часовой
        }

        /// <summary>
        /// True when the first point lies inside the axis-aligned box spanned by the other two,
        /// edges included; this test does not itself check collinearity.
        /// </summary>
        private bool GetOnSegment(Point a_check, Point a_first, Point a_second)
        {
			if (a_check.X <= Math.Max(a_first.X, a_second.X) &&
				a_check.X >= Math.Min(a_first.X, a_second.X) &&
				a_check.Y <= Math.Max(a_first.Y, a_second.Y) &&
				a_check.Y >= Math.Min(a_first.Y, a_second.Y))
				return true;
        
			return false;
        }

        /// <summary>
        /// Compares by reference and in both directions, so a pair counts as linked whichever
        /// system a wormhole lists first.
        /// </summary>
        private bool Connected(PlanetSystem a_first, PlanetSystem a_second)
        {
            var connected =
                    Wormholes.Any(
                        i => (ReferenceEquals(i.System1, a_first) && ReferenceEquals(i.System2, a_second)) ||
                             (ReferenceEquals(i.System1, a_second) && ReferenceEquals(i.System2, a_first)));
            return connected;
        }

        #endregion
    }
}
