using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Visifire.Gauges.Commons.Utils
{
    /// <summary>
    /// Keeps the items of Collection in TargetList (e.g. a panel's Children), in the same order, through
    /// every change of Collection. Other items already in TargetList (template parts) are left alone.
    /// </summary>
    public class ObservableCollectionListAdapter<T>
    {
        #region Public Properties

        /// <summary>
        /// The source collection.
        /// </summary>
        public ObservableCollection<T> Collection
        {
            get { return _collection; }
            set
            {
                RemoveMirroredItems();

                if (_collection != null)
                    _collection.CollectionChanged -= Collection_CollectionChanged;

                _collection = value;

                if (_collection != null)
                    _collection.CollectionChanged += Collection_CollectionChanged;

                AddAllItems();
            }
        }

        /// <summary>
        /// The list that mirrors Collection.
        /// </summary>
        public IList<T> TargetList
        {
            get { return _targetList; }
            set
            {
                RemoveMirroredItems();
                _targetList = value;
                AddAllItems();
            }
        }

        #endregion

        #region Private Methods

        private void Collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_targetList == null)
                return;

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    InsertItems(e.NewItems, e.NewStartingIndex);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    RemoveItems(e.OldItems);
                    break;

                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    RemoveItems(e.OldItems);
                    InsertItems(e.NewItems, e.NewStartingIndex);
                    break;

                default:
                    RemoveMirroredItems();
                    AddAllItems();
                    break;
            }

            _mirroredItems = new List<T>(_collection);
        }

        /// <summary>
        /// Puts the items that now stand at startIndex in Collection before the item that follows
        /// them there, or at the end of the target.
        /// </summary>
        private void InsertItems(System.Collections.IList items, int startIndex)
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                int nextIndex = startIndex + i + 1;
                int targetIndex = nextIndex < _collection.Count ? _targetList.IndexOf(_collection[nextIndex]) : -1;

                if (targetIndex >= 0)
                    _targetList.Insert(targetIndex, (T)items[i]);
                else
                    _targetList.Add((T)items[i]);
            }
        }

        private void RemoveItems(System.Collections.IList items)
        {
            foreach (T item in items)
                _targetList.Remove(item);
        }

        /// <summary>
        /// Takes the items this adapter put into the target out of it again.
        /// </summary>
        private void RemoveMirroredItems()
        {
            if (_targetList != null)
            {
                foreach (T item in _mirroredItems)
                    _targetList.Remove(item);
            }

            _mirroredItems = new List<T>();
        }

        private void AddAllItems()
        {
            if (_targetList == null || _collection == null)
                return;

            foreach (T item in _collection)
                _targetList.Add(item);

            _mirroredItems = new List<T>(_collection);
        }

        #endregion

        #region Fields

        private ObservableCollection<T> _collection;
        private IList<T> _targetList;

        /// <summary>
        /// The items this adapter has put into the target.
        /// </summary>
        private List<T> _mirroredItems = new List<T>();

        #endregion
    }
}
