/*
 * Holds pairs in a list and sorts them by the first item only, using its IComparable order.
 */
using System;
using System.Collections.Generic;

namespace MelriLix
{
    public class TupleList<T1,T2> : List<Tuple<T1, T2>> where T1 : IComparable
    {
        public void Add(T1 item, T2 item2)
        {
            Add(new Tuple<T1, T2>(item, item2));
        }

        /// <summary>
        /// Hides List.Sort(). List.Sort with a Comparison is unstable, so pairs with equal first
        /// items may swap.
        /// </summary>
        public void Sort()
        {
            Comparison<Tuple<T1, T2>> comparison = delegate(Tuple<T1, T2> a, Tuple<T1, T2> b)
            {
                return a.Item1.CompareTo(b.Item1);
            };
            Sort(comparison );
        }
    }
}
