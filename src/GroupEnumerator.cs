using System;
using System.Collections;

namespace ObriRex.Navigator
{
	/// <summary>
	/// Group collection enumerator class
	/// </summary>
    public class GroupEnumerator : IEnumerator
    {
        /// <summary>
        /// Enumerator implementation
        /// </summary>
        private IEnumerator m_oEnumerator;
        /// <summary>
        /// Reference to the collection
        /// </summary>
        private IEnumerable m_oCollection;

        /// <summary>
        /// Instantiates a new instance of GroupEnumerator class
        /// </summary>
        /// <param name="oCollection">The collection for wich to create the enumerator</param>
        public GroupEnumerator(GroupCollection oCollection)
        {
            m_oCollection = oCollection;
            // Called through IEnumerable, so this reaches CollectionBase's enumerator.
            // GroupCollection.GetEnumerator would build another GroupEnumerator and recurse
            // without end.
            m_oEnumerator = m_oCollection.GetEnumerator();
        }

		/// <summary>
		/// Type safe version of "Current"
		/// </summary>
        public Group Current
        {
            // Throws InvalidCastException for an item that is not a Group. Like the wrapped
            // enumerator, it throws before the first MoveNext or after the last item.
            get { return (Group)m_oEnumerator.Current; }
        }
        object IEnumerator.Current
        {
            get { return m_oEnumerator.Current; }
        }

		/// <summary>
		/// Moves to the next item in collection
		/// </summary>
		/// <returns>Returns a boolean indicating whether there are more items in the collection</returns>
		public bool MoveNext()
		{
			return m_oEnumerator.MoveNext();
		}

        /// <summary>
        /// Explicit interface members forward to the same wrapped enumerator, so both share one
        /// position.
        /// </summary>
        bool IEnumerator.MoveNext()
        {
            return m_oEnumerator.MoveNext();
        }

		/// <summary>
		/// Moves the enumerator back to the first item in the collection
		/// </summary>
		public void Reset()
		{
			m_oEnumerator.Reset();
		}

        void IEnumerator.Reset()
        {
            m_oEnumerator.Reset();
        }
    }
}
