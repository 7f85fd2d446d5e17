/*
 * Cycles round-robin through the registered battle targets, asking the provider which are still
 * active and skipping the rest. The pointer moves forward before each read and stays aligned when
 * targets are removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EmpireOfSmoke.Services
{
    /// <summary>
    ///     Система пошагового боя
    /// </summary>
    public class BattleTurnSystem<TTarget>
    {
        #region Private Fields

        private readonly ITargetInfoProvider<TTarget> _targetInfoProvider;
        /// <summary>
        /// Index of the last target returned. It starts at 0 and moves forward before each read, so
        /// with three targets the first call yields index 1.
        /// </summary>
        private int _targetPointer = 0;
        private readonly List<TTarget> _targets = new List<TTarget>();

        #endregion

        #region Public Constructors

        public BattleTurnSystem(ITargetInfoProvider<TTarget> a_targetInfoProvider)
        {
            if (a_targetInfoProvider == null) throw new ArgumentNullException("a_targetInfoProvider");

            _targetInfoProvider = a_targetInfoProvider;
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Зарегистрироавть цель
        /// </summary>
        public void RegisterTarget(TTarget a_turnTarget)
        {
            // There is no duplicate check, so registering a target twice gives it two slots per
            // round.
            _targets.Add(a_turnTarget);
        }

        public void UnregisterTarget(TTarget a_turnTarget)
        {
            // Targets after the removed one shift down by one index, so a pointer at or past it
            // steps back with them.
            var index = _targets.IndexOf(a_turnTarget);
            if (_targets.Remove(a_turnTarget) && index <= _targetPointer)
                _targetPointer--;
        }

        public TTarget GetNextTarget()
        {
            while (true)
            {
                // Without this guard the loop would never end when no target is active; an empty
                // list also returns default.
                if (!_targets.Any(i => _targetInfoProvider.IsActive(i)))
                    return default(TTarget);

                _targetPointer++;
                // Wraps to 0 after the last index, and a pointer left at −1 by UnregisterTarget
                // also lands on 0 here.
                if (_targetPointer >= _targets.Count)
                    _targetPointer = 0;

                var result = _targets[_targetPointer];

                if (_targetInfoProvider.IsActive(result))
                    return result;
            }
        }

        #endregion
    }
}
