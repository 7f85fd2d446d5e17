/*
 * Shows a progress bar during non-player turns that fills as the wait for the player's next piece
 * shrinks; it registers as a turn watcher on construction and Watch updates it on every turn.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using EmpireOfSmoke.Contracts;
using EmpireOfSmoke.Models;
using EmpireOfSmoke.Services;

namespace EmpireOfSmoke
{
    public partial class AiOverlay : UserControl, ITurnWatcher
    {
        public int _totalTurns = 0;
        public int _turnsLeft = 0;
        public bool _lastWasPlayer = false;

        public AiOverlay()
        {
            InitializeComponent();

            TurnSystem.Current.RegisterWatcher(this);
        }

        public void Watch(ITurnTarget a_current, ITurnTarget[] a_others)
        {
            var current = a_current as GamePiece;

            if (current == null)
                return;

            var pieces = a_others.OfType<GamePiece>().ToArray();
            // Each piece's wait is scaled by the piece count and offset by its position to break
            // ties; for 3 pieces, the one at index 1 waiting 2 turns scores 2*3+1 = 7.
            var turns  = pieces.Select((p, i) => new { Piece = p, Turns = p.TurnsToWait * pieces.Length + i });
            var turnsLeft = turns.Where(i => !i.Piece.IsDead && i.Piece.Race == Game.Current.PlayerRace);
            var min       = 0;

            if (turnsLeft.Any())
                min = turnsLeft.Min(i => i.Turns);

            if (current.Race == Game.Current.PlayerRace)
            {
                Visibility  = Visibility.Collapsed;
                _turnsLeft  = _totalTurns = min;
            }
            else
            {
                Visibility  = Visibility.Visible;
                // During other races' turns the remaining wait can only shrink, never grow back.
                _turnsLeft  = Math.Min(min, _turnsLeft);
            }

            var total   = (double)_totalTurns;
            // Elapsed turns, clamped to 0..total; the bar fills to left/total of the label width,
            // or fully when total is 0.
            var left    = (double)Math.Max(0, Math.Min(_totalTurns, _totalTurns - _turnsLeft));
            var anim    = ProgressChange.Children.First()  as System.Windows.Media.Animation.DoubleAnimation;

            if (total <= 0)
                anim.To = Label.ActualWidth;
            else
                anim.To = Label.ActualWidth * (left / total);

            ProgressChange.Begin();
        }
    }
}
