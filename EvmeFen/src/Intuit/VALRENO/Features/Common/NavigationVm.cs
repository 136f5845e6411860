/*
 * Extends the paged view model base with three WPF Page slots for the previous, next and current
 * page. Each setter stores the page and raises a property-change notification on every assignment,
 * even when the same page is assigned again, so bound views refresh. Nothing here moves pages
 * between the slots; callers set them.
 */
using Intuit.Dalvevik.Quicken.Interface;
using System.Windows.Controls;

namespace Intuit.VALRENO.Features.Common
{
    public class NavigationVm : PagesBaseVm
    {
        private Page previousPage;
        public Page PreviousPage
        {
            get { return previousPage; }
            set 
            { 
                previousPage = value;
                RaisePropertyChanged(() => PreviousPage);
            }
        }

        private Page nextPage;
        public Page NextPage
        {
            get { return nextPage; }
            set 
            { 
                nextPage = value;
                RaisePropertyChanged(() => NextPage);
            }
        }

        private Page currentPage;

        public Page CurrentPage
        {
            get { return currentPage; }
            set 
            { 
                currentPage = value;
                RaisePropertyChanged(() => CurrentPage);
            }
        }
    }
}
