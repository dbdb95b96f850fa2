/*
 * ObservableCollection that also carries paging metadata: total pages, total elements, page size,
 * elements on this page, first and last flags and page number. SetPaging accepts either a RestBase
 * or a PagedList whose items derive from DomainBase, and ClearPaging and ClearAll stand beside
 * them. Setting a metadata property only writes its field and raises no PropertyChanged.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using LiveCapture.Domain;
using LiveCaptureCommons.Domain;
using LiveCapture.Network;

namespace LiveCapture.Utility
{
    /// <summary>
    /// Listing INotifyPropertyChanged again changes nothing, since ObservableCollection&lt;T&gt;
    /// already implements it.
    /// </summary>
    public class PagedObservableCollection<T> : ObservableCollection<T>, INotifyPropertyChanged
    {
        private int _totalPages;

        public int TotalPages
        {
            get => _totalPages;
            set => _totalPages = value;
        }

        private int _totalElements;

        public int TotalElements
        {
            get => _totalElements;
            set => _totalElements = value;
        }

        private int _size;

        public int Size
        {
            get => _size;
            set => _size = value;
        }

        private int _numberOfElements;

        public int NumberOfElements
        {
            get => _numberOfElements;
            set => _numberOfElements = value;
        }

        private bool _first;

        public bool First
        {
            get => _first;
            set => _first = value;
        }

        private bool _last;

        public bool Last
        {
            get => _last;
            set => _last = value;
        }

        private int _number = -1;

        public int Number
        {
            get => _number;
            set => _number = value;
        }

        public void SetPaging<U>(RestBase<U> restContainer) where U : DomainBase
        {
            TotalPages = restContainer.TotalPages;
            TotalElements = restContainer.TotalElements;
            Size = restContainer.Size;
            Number = restContainer.Number;
            NumberOfElements = restContainer.NumberOfElements;
            First = restContainer.First;
            Last = restContainer.Last;
        }

        public void SetPaging<U>(PagedList<U> list) where U : DomainBase
        {
            TotalPages = list.TotalPages;
            TotalElements = list.TotalElements;
            Size = list.Size;
            Number = list.Number;
            NumberOfElements = list.NumberOfElements;
            First = list.First;
            Last = list.Last;
        }

        public void ClearPaging()
        {
            TotalPages = 0;
            TotalElements = 0;
            Size = 0;
            Number = -1;
            NumberOfElements = 0;
            First = false;
            Last = false;
        }

        public void ClearAll()
        {
            Clear();
            ClearPaging();
        }
    }
}
