/*
 * Declares an observable view-model class whose only member is an empty parameterless constructor.
 */
using LoginModels;
using LocalDBservice;
using CommunityToolkit.Mvvm.ComponentModel;



namespace CodeScanner.ViewModel
{
    public class PreuzmiRadnikeSaServera : ObservableObject
    {
        public PreuzmiRadnikeSaServera()
        {
        }

    }
}
