/*
 * Builds the list of condition types that a picker dialog offers, and holds the type the user
 * picks. The constructor reads the types from the given feature condition set, sorts them by their
 * description text, and wraps each one with that text in AllConditionType.
 * SetConditionPickerResult stores the choice in ConditionPickerResult, which raises a change
 * notification.
 */
using System.Collections.ObjectModel;
using System.Linq;
using MelreNix.Model.NestedCondition.Condition;
using Soap.Extensions;
using Soap.MVVM;
using JetBrains.Annotations;

namespace Soap.NestedCondition
{
    public class ConditionTypePickerDialogViewModel : ViewModelBase
    {
        #region Property      
        private MasterConditionType _conditionPickerResult;
        public MasterConditionType ConditionPickerResult
        {
            get => _conditionPickerResult;
            set
            {
                // Skipping equal values means that assigning the same type again raises no
                // notification.
                if (_conditionPickerResult != value)
                {
                    _conditionPickerResult = value;
                    OnPropertyChanged(nameof(ConditionPickerResult));
                }
            }
        }

        private ObservableCollection<MasterConditionTypesData> _allConditionType = new ObservableCollection<MasterConditionTypesData>();
        public ObservableCollection<MasterConditionTypesData> AllConditionType
        {
            get => _allConditionType;
            set
            {
                // ObservableCollection does not override Equals, so this compares references: a
                // new collection instance raises a notification even if it holds the same items.
                if (!Equals(_allConditionType, value))
                {
                    _allConditionType = value;
                    OnPropertyChanged(nameof(AllConditionType));
                }
            }
        }
        #endregion

        public ConditionTypePickerDialogViewModel(FeatureConditionSet featureConditionSet)
        {
            if (featureConditionSet == null)
            {
                // The set is checked first because the loop below reads its
                // MasterConditionTypeList.
                throw new System.ArgumentNullException();
            }

            #region Event
            // Items come out in description order, not list order: descriptions "B" and "A" give A
            // first, and a type listed twice is added twice.
            foreach (var conditionSetItem in featureConditionSet.MasterConditionTypeList.OrderBy(x => x.GetDescription()))
            {
                FillAllConditionTypeData(conditionSetItem);
            }
            #endregion
        }//ctor

        /// <summary>
        /// Устанавливает выбранный тип условия.
        /// </summary>
        [UsedImplicitly]
        public void SetConditionPickerResult(MasterConditionType selectedConditionType)
        {
            ConditionPickerResult = selectedConditionType;
        }

        /// <summary>
        /// Заполняет данные для ConditionType в коллекцию AllConditionType.
        /// </summary>
        private void FillAllConditionTypeData(MasterConditionType masterConditionType)
        {
            // The description is worked out once here, so bindings can read the stored text.
            MasterConditionTypesData newMasterConditionTypesData = new MasterConditionTypesData
            {
                MasterConditionType = masterConditionType,
                Description = masterConditionType.GetDescription()
            };
            // Items go into whatever collection AllConditionType holds at this moment.
            AllConditionType.Add(newMasterConditionTypesData);
        }
    }

    /// <summary>
    /// Вызов данных по условию
    /// </summary>
    public class MasterConditionTypesData
    {
        public MasterConditionType MasterConditionType { get; set; }
        public string Description { get; set; }
    }
}
