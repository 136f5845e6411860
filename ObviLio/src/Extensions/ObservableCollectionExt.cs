/*
 * Extends ObservableCollection with bulk insertion that raises one change notification instead of
 * one per item. While the private flag is set, OnCollectionChanged drops events, so AddRange and
 * InsertRange add items silently and then announce them together. When the listener rejects
 * multi-item notifications, they fall back to a Reset event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace ObviLio.Extensions
{
	[ExcludeFromCodeCoverage]
    public class ObservableCollectionExt<T> : ObservableCollection<T>
    {
        private bool _suppressNotification;

        public ObservableCollectionExt()
        {
        }

        public ObservableCollectionExt(IEnumerable<T> collection) : base(collection)
        {
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!_suppressNotification)
            {
                base.OnCollectionChanged(e);
            }
        }

        public void AddRange(IEnumerable<T> list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            _suppressNotification = true;
            var itemList = list.ToList();
            foreach (var item in itemList)
            {
                Add(item);
            }

            _suppressNotification = false;
            try
            {
                // WPF collection views throw NotSupportedException for multi-item Add events, and
                // the catch turns this into a Reset so bound controls re-read the whole
                // collection.
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, itemList.ToList()));
            }
            catch (NotSupportedException)
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        public void InsertRange(int index, IEnumerable<T> list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            _suppressNotification = true;
            var itemList = list.ToList();

            //Since we insert one at a time at the same index, I have to reverse it here to match the intended order
            foreach (var item in Enumerable.Reverse(itemList))
            {
                // For [a, b, c] at index 2, c goes to 2, then b goes to 2 and pushes c to 3, then
                // a goes to 2, leaving a, b, c at positions 2 to 4.
                Insert(index, item);
            }

            _suppressNotification = false;
            try
            {
                // The event carries the items in collection order together with their starting
                // index.
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, itemList, index));
            }
            catch (NotSupportedException)
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>
        /// Copies the list's items into a new collection, so later changes to the list are not
        /// reflected in it.
        /// </summary>
        public static implicit operator ObservableCollectionExt<T>(List<T> list)
        {
            return new ObservableCollectionExt<T>(list);
        }
    }
}
