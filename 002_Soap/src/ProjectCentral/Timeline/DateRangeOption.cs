/*
 * Wraps one DateRangeType value with its localized caption, for use as an item in timeline date
 * range lists. The constructor stores the type and looks up its caption through the static
 * GetText. Both properties raise PropertyChanged only when the stored value actually changes.
 */
using Soap.MVVM;
using Soap.Utils;
using Soap.Models;
using System;
using System.ComponentModel;
using System.Windows.Threading;
using Soap.ProjectCentral.DataManipulation;
using Soap;
using Soap.Prism.Events;
using Autodesk.Revit.DB;
using Soap.Mapping;
using Soap.Revit.Applications;

namespace Soap.ProjectCentral.Timeline
{
    public class DateRangeOption : NotifyPropertyBase
    {
        /// <summary>
        /// Because the setter skips equal values, constructing with Past7Day leaves this default in
        /// place and raises no DateRangeType notification.
        /// </summary>
        private DateRangeType dateRangeType = DateRangeType.Past7Day;
        public DateRangeType DateRangeType
        {
            get => dateRangeType;
            set
            {
                if (dateRangeType == value) return;
                dateRangeType = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(DateRangeType)));
            }
        }

        private string displayText;
        public string DisplayText
        {
            get => displayText;
            set
            {
                // Ordinal comparison means captions that differ only by case still count as a
                // change and notify.
                if (String.Equals(displayText, value, System.StringComparison.Ordinal)) return;
                displayText = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(DisplayText)));
            }
        }
        
        public DateRangeOption(DateRangeType dateRangeType)
        {
            DateRangeType = dateRangeType;
            DisplayText = GetText(dateRangeType);
        }

        /// <summary>
        /// Maps each listed range to its resource string. The past-relative entries and the
        /// fixed-span entries such as FourHours or SevenDays use separate resources.
        /// </summary>
        public static string GetText(DateRangeType dateRangeType)
        {
            string r = null;
            switch (dateRangeType)
            {
                case DateRangeType.Past1Day:
                    r = Soap.Properties.Resources.ProjectCentral_Timeline_DateRange_Past1Day;
                    break;
                case DateRangeType.Past3Day:
                    r = Soap.Properties.Resources.ProjectCentral_Timeline_DateRange_Past3Days;
                    break;
                case DateRangeType.Past7Day:
                    r = Soap.Properties.Resources.ProjectCentral_Timeline_DateRange_Past7Days;
                    break;
                case DateRangeType.Past1Month:
                    r = Soap.Properties.Resources.ProjectCentral_Timeline_DateRange_Past1Month;
                    break;
                case DateRangeType.Past3Month:
                    r = Soap.Properties.Resources.ProjectCentral_Timeline_DateRange_Past3Months;
                    break;
                case DateRangeType.Past6Month:
                    r = Soap.Properties.Resources.ProjectCentral_Timeline_DateRange_Past6Months;
                    break;
                case DateRangeType.AllTime:
                    r = Soap.Properties.Resources.ProjectCentral_Timeline_DateRange_AllTime;
                    break;
                case DateRangeType.FourHours:
                    r = Soap.Properties.Resources.ProjectCentral_Timeline_DateRange_FourHours;
                    break;
                case DateRangeType.OneDay:
                    r = Soap.Properties.Resources.ProjectCentral_Timeline_DateRange_OneDay;
                    break;
                case DateRangeType.ThreeDays:
                    r = Soap.Properties.Resources.ProjectCentral_Timeline_DateRange_ThreeDays;
                    break;
                case DateRangeType.SevenDays:
                    r = Soap.Properties.Resources.ProjectCentral_Timeline_DateRange_SevenDays;
                    break;
            }
            // An enum value with no case above leaves r unset, so null is returned and becomes the
            // DisplayText.
            return r;
        }
    }
}
