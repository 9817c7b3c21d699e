using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Infrastructure.DataModels
{
    /// <summary>
    /// This code is to maintain the list which needs to have maximum capacity and  unique enteries.
    /// </summary>
    public class LimitedUniqueList<T> : List<T>
    {
        private int? maxCapacity { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public LimitedUniqueList()
        {
            maxCapacity = null;
        }

        /// <summary>
        /// Overloaded constructor
        /// </summary>
        public LimitedUniqueList(int capacity)
        {
            maxCapacity = capacity;
        }

        /// <summary>
        /// Add the new element in list while maintain the capacity and uniqueness
        /// </summary>
        public new void Add(T newElement)
        {
            if (this.Contains(newElement))
                this.Remove(newElement);

            // A null capacity never equals Count, so the list is then unbounded. Removing the
            // duplicate first keeps an existing entry from counting against the limit; the last
            // entry is the one dropped.
            if (this.Count == maxCapacity)
                this.RemoveAt(this.Count - 1);

            base.Add(newElement);
        }

        /// <summary>
        /// Add list of new elements in the list.
        /// </summary>
        public new void AddRange(IEnumerable<T> elementList)
        {
            // Each element goes through Add, so duplicates inside the source keep only their last
            // occurrence.
            foreach (T element in elementList)
            {
                this.Add(element);
            }
        }

        /// <summary>
        /// Insert a element at specified index
        /// </summary>
        public new void Insert(int index, T newElement)
        {
            bool atEnd = index == this.Count;
            if (this.Contains(newElement))
                this.Remove(newElement);

            // The duplicate is removed before the capacity check, so index may now point past the
            // end.
            if (this.Count == maxCapacity)
                this.RemoveAt(this.Count - 1);

            base.Insert(atEnd ? this.Count : index, newElement);
        }

        /// <summary>
        /// insert a list of elements at specified index
        /// </summary>
        public new void InsertRange(int index, IEnumerable<T> elementList)
        {
            // Walking the source backwards and inserting each element at the same index leaves
            // them in their original order there; Reverse buffers the sequence first. An element
            // already in the list is first removed, so later indexes can shift.
            foreach (T element in elementList.Reverse())
            {
                this.Insert(index, element);
            }
        }
    }
}
