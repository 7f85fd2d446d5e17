/*
 * Base for game objects that announce changes: subclasses call RaiseChanged, which raises Changed
 * with EventArgs.Empty only when a handler is attached.
 */
using System;
using EmpireOfSmoke.Annotations;
using EmpireOfSmoke.Helpers;

namespace EmpireOfSmoke.Models
{
    public class GameObject
    {
        [NotifyPropertyChangedInvocator]
        protected virtual void RaiseChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        public event EventHandler Changed;
    }
}
