/*
 * Holds a collection of TblPopisItem entries and two commands that only route items outward. Each
 * command ignores a null or non-TblPopisItem parameter and otherwise hands the item to a callback
 * the owner assigns, so navigation and removal happen wherever those callbacks are set.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Models;

namespace CodeScanner.ViewModel
{
    public class EditDeleteVM : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
    {
  
        public ObservableCollection<TblPopisItem> Items { get; set; } = new ObservableCollection<TblPopisItem>();

        public EditDeleteVM()
        {
            // Inicijalizacija ObservableCollection (primer)
            Items = new ObservableCollection<TblPopisItem>();
        }
        /// <summary>
        /// Unset callbacks stay null; the commands call them with ?.Invoke, so a command does
        /// nothing until its callback is assigned.
        /// </summary>
        public Action<TblPopisItem> NavigateToScanPage { get; set; }
        public Action<TblPopisItem> DeleteItemFromList { get; set; }

        /// <summary>
        /// Each read of this property builds a new Command instance.
        /// </summary>
        public ICommand EditCommand => new Command<object>(async (item) =>
        {
           if (item == null) return;

            if (item is TblPopisItem scan)
            {
                NavigateToScanPage?.Invoke(scan);

            }




        });

        public ICommand DeleteCommand => new Command<object>(async (item) =>
        {
            if (item == null) return;



            if (item is TblPopisItem scanDelete)
            {
                DeleteItemFromList?.Invoke(scanDelete);


            }


        });
    }
}
