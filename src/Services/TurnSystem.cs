/*
 * Keeps one shared instance that cycles a queue of turn targets on a background task, while turns
 * and watcher notifications run on the dispatcher's thread. RegisterTarget and RegisterWatcher add
 * to the shared collections under their own locks, BeginRun starts the loop, and EndRun stops it
 * and empties the queue. For each ready target the loop publishes a new TurnState, hands it to the
 * target, and polls until that state is ended. Ending the state from the dispatcher side is what
 * releases the background task.
 */
using EmpireOfSmoke.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Threading;
using System.Windows.Threading;
using System.Threading.Tasks;

namespace EmpireOfSmoke.Services
{
    public class TurnSystem
    {
        #region Static

        /// <summary>
        /// Assigned once by the static constructor, so every caller of Current shares one instance;
        /// the private constructor blocks other instances.
        /// </summary>
        private static readonly TurnSystem s_current = null;

        #region Public Properties

        public static TurnSystem Current
        {
            get { return s_current; }
        }

        #endregion
        static TurnSystem()
        {
            s_current = new TurnSystem();
        }
        #endregion

        #region Private Fields

        private object l_turn = new object();
        private long _turn = 0;

        private object l_currentState = new object();
        private TurnState _currentState;
        
        private readonly object l_targets = new object();
        private readonly Queue<ITurnTarget> _targets = new Queue<ITurnTarget>();
        /// <summary>
        /// Every turn and watcher call is posted here without waiting, so those callbacks run on
        /// the dispatcher's thread while the loop keeps going.
        /// </summary>
        private readonly Dispatcher _targetDispatcher = Deployment.Current.Dispatcher;

        private readonly object l_turnWatchers = new object();
        private readonly List<ITurnWatcher> _turnWatchers = new List<ITurnWatcher>();
        
        #endregion

        #region Public Constructors

        private TurnSystem()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Null until the first target becomes ready. This lock guards only the reference swap,
        /// because TurnState guards its own flag.
        /// </summary>
        public TurnState CurrentState
        {
            get
            {
                lock (l_currentState)
                {
                    return _currentState;
                }
            }
            set
            {
                lock (l_currentState)
                {
                    _currentState = value;
                }
            }
        }

        #endregion

        #region Public Methods

        public void RegisterTarget(ITurnTarget a_target)
        {
            if (a_target == null) throw new ArgumentNullException("a_target");

            lock (l_targets)
            {
                // Duplicates are ignored, found with Contains on the queue.
                if (_targets.Contains(a_target)) return;
                _targets.Enqueue(a_target);
            }
        }

        public void RegisterWatcher(ITurnWatcher a_watcher)
        {
            if (a_watcher == null) throw new ArgumentNullException("a_watcher");

            lock (l_turnWatchers)
            {
                if (_turnWatchers.Contains(a_watcher)) return;
                _turnWatchers.Add(a_watcher);
            }
        }

        private Task _runTask;
        /// <summary>
        /// Cleared by EndRun, so the task stops instead of taking the next target.
        /// </summary>
        private volatile bool _running;
        public void BeginRun()
        {
            _running = true;
            _runTask = new Task(() => {
                // Stops when EndRun clears the flag or when the queue empties, which happens once
                // every target has turned out dead.
                while (_running && _targets.Any())
                {
                    int minWaitingTurns;
                    ITurnTarget target;
                    // The queue is shared with RegisterTarget on the UI thread, so it is only
                    // touched under its lock.
                    lock (l_targets)
                    {
                        // Min runs before Dequeue, so the head target's own wait is included. That
                        // smallest wait is what DecrementTurnsToWait receives.
                        minWaitingTurns = _targets.Min(i => i.TurnsToWait);
                        target = _targets.Dequeue();
                    }
                    // A dead target is not enqueued again, so it leaves the rotation here.
                    if(target.IsDead) { continue; }

                    target.DecrementTurnsToWait(minWaitingTurns);
                   
                    if (target.TurnsToWait < 1)
                    {
                        // The snapshot leaves out the current target, which has been dequeued and
                        // is not yet back in the queue.
                        lock (l_turnWatchers)
                        {
                            ITurnTarget[] targetsArray;
                            lock (l_targets)
                                targetsArray = _targets.ToArray();
                            foreach (var watcher in _turnWatchers)
                            {
                                _targetDispatcher.BeginInvoke(() =>
                                {
                                    watcher.Watch(target, targetsArray);
                                }
                                );
                            }
                        }

                        // A new state is made for each turn and set before the dispatch, so the
                        // posted TakeTurn reads this instance through CurrentState and ends it.
                        CurrentState = new TurnState();

                        _targetDispatcher.BeginInvoke(() => target.TakeTurn(CurrentState));

                        // Polls every 300 ms, and EndRun's call to EndTurn also breaks this wait.
                        while (_running && !CurrentState.Ended)
                            Thread.Sleep(300);
                            
                    }

                    // Every live target, ready or not, goes back to the tail, so waiting targets
                    // keep cycling.
                    lock (l_targets)
                        _targets.Enqueue(target);
                }
            });
            _runTask.Start();
        }

        /// <summary>
        /// Ending the current state releases the task from its polling wait. Wait then blocks the
        /// caller until the task returns; the targets are cleared once it can re-queue none.
        /// </summary>
        public void EndRun()
        {
            _running = false;
            if (CurrentState != null)
                CurrentState.EndTurn();
            if(_runTask != null)
            {
                _runTask.Wait();
                _runTask = null;
            }
            lock (l_targets)
                _targets.Clear();
        }

        #endregion
    }

    /// <summary>
    /// The completion flag for one turn. It starts false, EndTurn sets it, and nothing resets it,
    /// so each turn needs a new instance.
    /// </summary>
    public class TurnState
    {
        #region Private Fields

        private object l_ended = new object();
        private bool _ended = false;

        #endregion

        #region Public Properties

        public bool Ended
        {
            get
            {
                lock (l_ended)
                {
                    return _ended;
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Закончить ход
        /// </summary>
        public void EndTurn()
        {
            lock (l_ended)
            {
                _ended = true;
            }
        }

        #endregion
    }
}
