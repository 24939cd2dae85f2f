/*
 * Holds the paging state (current page, page size, items to skip and total pages) and raises
 * change notifications through its base class when a value actually changes. Each setter returns
 * early on an unchanged value, then clamps the input and compares again: page, size and total are
 * raised to at least 1, and skip to at least 0. A clamped value equal to the stored one therefore
 * raises nothing. HasPrevious and HasNext are computed from the page number and total, and their
 * notifications are raised from those setters.
 */
using Soap.MVVM;

namespace Soap.CustomControls
{
    public class PaginationModel : NotifyPropertyBase
    {
        private int _pageSkip;
        private int _pageTake = 20;
        private int _pageTotal = 1;
        private int _pageNumber = 1;

        public int PageNumber
        {
            get => _pageNumber;
            set
            {
                if (_pageNumber == value) return;

                // Ensure minimum page is 1
                if (value <= 0) value = 1;

                // Example: with the page at 1, setting 0 passes the first check and is clamped to
                // 1, and this second check then stops any notification.
                if (value != _pageNumber)
                {
                    // There is no upper bound here; keeping the page within PageTotal is left to
                    // the caller.
                    _pageNumber = value;
                    OnPropertyChange(nameof(HasPrevious));
                    OnPropertyChange(nameof(HasNext));
                    OnPropertyChange(nameof(PageNumber));

                    RefreshProperty("PageNumber");
                    RefreshProperty("HasPrevious");
                    RefreshProperty("HasNext");
                }
            }
        }

        public int PageSkip
        {
            get => _pageSkip;
            set
            {
                if (_pageSkip == value) return;

                // Ensure skip cannot be negative
                int validatedValue = value < 0 ? 0 : value;

                if (_pageSkip != validatedValue)
                {
                    _pageSkip = validatedValue;
                    OnPropertyChange(nameof(PageSkip));
                    RefreshProperty("PageSkip");
                }
            }
        }

        public int PageTake
        {
            get => _pageTake;
            set
            {
                if (_pageTake == value) return;

                // Ensure page take is at least 1
                if (value <= 0) value = 1;

                if (_pageTake != value)
                {
                    _pageTake = value;
                    OnPropertyChange(nameof(PageTake));
                    RefreshProperty("PageTake");
                }
            }
        }

        public int PageTotal
        {
            get => _pageTotal;
            set
            {
                if (_pageTotal == value) return;

                // Ensure total pages is at least 1
                if (value <= 0) value = 1;

                if (_pageTotal != value)
                {
                    // Lowering the total does not move PageNumber, so the page can exceed the
                    // total until the caller adjusts it.
                    _pageTotal = value;

                    OnPropertyChange(nameof(HasNext));
                    OnPropertyChange(nameof(PageTotal));

                    RefreshProperty("PageTotal");
                    RefreshProperty("HasPrevious");
                    RefreshProperty("HasNext");
                }
            }
        }

        /// <summary>
        /// Computed on each read rather than stored.
        /// </summary>
        public bool HasPrevious => PageNumber > 1;
        public bool HasNext => PageNumber < PageTotal;
    }
}
