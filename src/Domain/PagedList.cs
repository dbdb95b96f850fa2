using System.Collections.Generic;
using LiveCapture.Network;

namespace LiveCapture.Domain
{
    /// <summary>
    /// LiveCapture.Domain.PagedList
    /// </summary>
    public class PagedList<T> : List<T> 
    {
        /// <summary>
        /// Minus one marks a list that has no page loaded yet; ClearPaging restores this value, so
        /// check for it before treating Number as a page index.
        /// </summary>
        private int _number = -1;

        /// <summary>
        /// Field totalPages
        /// </summary>
        public int TotalPages { get; set; }
        /// <summary>
        /// Field totalElements
        /// </summary>
        public int TotalElements { get; set; }
        /// <summary>
        /// Field size
        /// </summary>
        public int Size { get; set; }
        /// <summary>
        /// Field number
        /// </summary>
        public int Number { get { return _number; } set { _number = value; } }
        /// <summary>
        /// Field numberOfElements
        /// </summary>
        public int NumberOfElements { get; set; }
        /// <summary>
        /// Field first
        /// </summary>
        public bool First { get; set; }
        /// <summary>
        /// Field last
        /// </summary>
        public bool Last { get; set; }




        /// <summary>
        /// Set paging fileds from a rest result  
        /// </summary>
        /// <param name="restContainer"></param>
        public void SetPaging<U>(RestBase<U> restContainer) where U : DomainBase
        {
            // Copies the paging state of the last REST response so the list reports the same page;
            // the items themselves are not added here.
            TotalPages = restContainer.TotalPages;
            TotalElements = restContainer.TotalElements;
            Size = restContainer.Size;
            Number = restContainer.Number;
            NumberOfElements = restContainer.NumberOfElements;
            First = restContainer.First;
            Last = restContainer.Last;
        }

        /// <summary>
        /// Set paging fileds from the list   
        /// </summary>
        /// <param name="list"></param>
        public void SetPaging<U>(PagedList<U> list) where U : DomainBase
        {
            // Copies only paging state from another list, whatever its element type; the items are
            // left as they are.
            TotalPages = list.TotalPages;
            TotalElements = list.TotalElements;
            Size = list.Size;
            Number = list.Number;
            NumberOfElements = list.NumberOfElements;
            First = list.First;
            Last = list.Last;
        }

        /// <summary>
        /// Clear only paging fileds   
        /// </summary>
        public void ClearPaging()
        {
            TotalPages = 0;
            TotalElements = 0;
            Size = 0;
            // Back to minus one rather than zero, so a cleared list is not taken for page zero.
            Number = -1;
            NumberOfElements = 0;
            First = false;
            Last = false;
        }

        /// <summary>
        /// Clear all base list and paging fileds    
        /// </summary>
        public void ClearAll()
        {
            // Removes the items first, then resets paging, leaving the list in the same state as a
            // new one.
            Clear();
            ClearPaging();
        }
    }
}
