using System.Collections.Generic;
using System.Linq;



namespace Common.Core.DataModels
{
    /// <summary>
    /// A list that holds each element once, most recent at the end, dropping the last element when
    /// full.
    /// </summary>
    public class LimitedUniqueList<T> : List<T>
    {
        private int? maxCapacity { get; set; }

        public LimitedUniqueList()
        {
            maxCapacity = null;
        }
        public LimitedUniqueList(int capacity)
        {
            maxCapacity = capacity;
        }

        public new void Add(T newElement)
        {
            // Re-adding an element moves it instead of duplicating it.
            if (Contains(newElement))
            {
                // Newly added element is already in the list => It's position has to be updated => its position is updated by deleting existing element first
              
                Remove(newElement);
            }
            // With the default constructor maxCapacity is null, so this never matches and the list
            // is unbounded.
            if (Count == maxCapacity)
            {
                RemoveAt(Count - 1);
             
            }

            base.Add(newElement);
        }

        public void AddRange(IEnumerable<T> elementList)
        {
            foreach (var element in elementList)
            {
                Add(element);
            }
        }

        public new void Insert(int index, T newElement)
        {
            if (Contains(newElement))
            {
                // Newly added element is already in the list => It's position has to be updated => its position is updated by deleting existing element first

                Remove(newElement);
            }

            if (Count == maxCapacity)
            {
                RemoveAt(Count - 1);
              
            }

            if (index > Count)
            {
                index = Count;
            }

            base.Insert(index, newElement);
        }

        public new void InsertRange(int index, IEnumerable<T> elementList)
        {
            // Inserting in reverse at one index keeps the input order, e.g. [a,b] at 0 gives a,b.
            foreach (var element in elementList.Reverse())
            {
                Insert(index, element);
            }
        }

    }
}
