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
using LiveCaptureCommons.Network;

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
            set => _totalPages = value;
        }

        private int _totalElements;

        public int TotalElements
        {
            set => _totalElements = value;
        }

        private int _size;

        public int Size
        {
            set => _size = value;
        }

        private int _numberOfElements;

        public int NumberOfElements
        {
            set => _numberOfElements = value;
        }

        private bool _first;

        public bool First
        {
            set => _first = value;
        }

        private bool _last;

        public bool Last
        {
            set => _last = value;
        }

        private int _number;

        public int Number
        {
            set => _number = value;
        }

        public void SetPaging<U>(RestBase<U> restContainer) where U : DomainBase
        {
        }

        public void SetPaging<U>(PagedList<U> list) where U : DomainBase
        {
        }

        public void ClearPaging()
        {
        }

        public void ClearAll()
        {
        }
    }
}
