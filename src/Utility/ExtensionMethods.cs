/*
 * Two collection helpers: AddRange appends a list to an ObservableCollection one item at a time,
 * and ClearAll empties every list in an array of double lists. Handle logs an exception that a
 * navigation result carries.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace LiveCapture.Utility
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// https://stackoverflow.com/questions/29469536/c-sharp-entity-framework-addrange-equivalent
        /// Extension method to bulk add items to an observable collection
        /// </summary>
        /// <typeparam name="T">type of collection to extend</typeparam>
        /// <param name="t">collection to act on</param>
        /// <param name="items">items to add</param>
        public static void AddRange<T>(this ObservableCollection<T> t, List<T> items)
        {
            // Each Add raises its own CollectionChanged event, so n items give n notifications; a
            // null items list throws.
            foreach (var item in items)
                t.Add(item);
        }
        /// <summary>
        /// Clears the lists in place; the array keeps its length, and a null entry throws.
        /// </summary>
        public static void ClearAll(this List<double>[] ts)
        {
            foreach (var item in ts)
                item.Clear();
        }

        public static void Handle(this System.Exception exception)
        {
            Logger.Error(exception);
        }
    }
}
