using System;
using System.Collections.Generic;

namespace EmpireOfSmoke.Tools
{
    /// <summary>
    /// A name-to-object map whose reads never throw for a name that is missing.
    /// </summary>
    public class NameValueCollection
    {
        #region Fields ========================================================

        private readonly IDictionary<String, Object> _namedValues = new Dictionary<String, Object>();

        #endregion

        #region Public Methods ================================================

        /// <summary>
        /// Clears the collection of its elements.
        /// </summary>
        public void Clear()
        {
            _namedValues.Clear();
        }

        /// <summary>
        /// Removes a value by name.
        /// </summary>
        /// <param name="a_name">Name of value to remove.</param>
        public bool Remove(String a_name)
        {
            return _namedValues.Remove(a_name);
        }

        /// <summary>
        /// Gets a value by name or sets the specified value.
        /// </summary>
        /// <param name="a_name">Name of value to manipulate.</param>
        public Object this[String a_name]
        {
            get
            {
                Object ret;
                // A missing name returns null, so a name stored with a null value reads the same
                // as a missing one; use Contains to tell them apart.
                this._namedValues.TryGetValue(a_name, out ret);
                return ret;
            }
            set
            {
                // Setting a value replaces any earlier value under the same name instead of
                // throwing.
                _namedValues[a_name] = value;
            }
        }

        /// <summary>
        /// Determines whether this collection contains a value by name.
        /// </summary>
        /// <param name="a_name">Name of value to search.</param>
        /// <returns>True if the name is present and has a value, false otherwise.</returns>
        public bool Contains(String a_name)
        {
            // True for a name stored with a null value, even though the indexer returns null for
            // it.
            return _namedValues.ContainsKey(a_name);
        }

        #endregion
    }
}
