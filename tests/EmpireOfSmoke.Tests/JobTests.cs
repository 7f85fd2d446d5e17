using System.Linq;
using EmpireOfSmoke.Models;
using Xunit;

namespace EmpireOfSmoke.Tests
{
    /// <summary>
    /// One short test a job of the game, played through the page as the host plays it.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void NewGame_BuildsMapWithThreeHomeStarBasesOnTheCanvas()
        {
            var page = Play.Start();
            var map = Game.Current.SystemMap;

            Assert.NotEmpty(map.Systems);
            Assert.NotEmpty(map.Wormholes);
            var owners = map.Systems.Where(system => system.Owner != null).ToArray();
            Assert.Equal(3, owners.Select(system => system.Owner).Distinct().Count());
            Assert.All(owners, system => Assert.Single(Game.Current.GetLocalPieces(system).OfType<StarBase>()));
            Assert.Equal(map.Systems.Count, page.MapRectangle.Children.OfType<PlanetSystemControl>().Count());
            Assert.Equal(map.Wormholes.Count, page.MapRectangle.Children.OfType<WormholeControl>().Count());
            Play.End();
        }
    }
}
