/*
 * Pairs a column title with a selector that maps a source item and an index to a cell value.
 */
using System;

namespace SELTEVO.MobileApps.Models
{
    public class FiltredColumn<TSourse>
    {
        public FiltredColumn(string title, Func<TSourse, int, object> selector)
        {
            Title = title;
            Selector = selector;
        }
        public string Title { get; }
		public Func<TSourse, int, object> Selector { get; }
        /// <summary>
        /// The static factory's T is independent of the class's own TSourse.
        /// </summary>
        public static FiltredColumn<T> Create<T>(string title, Func<T,int, object> selector) => new FiltredColumn<T>(title, selector);
    }
}
