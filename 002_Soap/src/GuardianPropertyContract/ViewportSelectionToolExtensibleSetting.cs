/*
 * Holds the viewport type chosen for an element, with who changed it and when. Assigning
 * ViewportTypeInfo runs a handler that derives ViewportTypeId from it, marks the setting dirty and
 * refreshes IsEmpty. Only the id, user and UTC time are serialized; the info object and the dirty
 * and deleted flags are runtime-only. Create stamps the current UTC time and the licensed user and
 * attaches a new ViewportTypeInfo.
 */
using System;
using Newtonsoft.Json;
using Soap.CustomControls;
using Soap.Extensions;
using Soap.MVVM;
using Soap.Revit.Applications;
using Soap.Utils;

namespace Soap.GuardianPropertyContract
{
    /// <summary>
    /// Represents setting for a view
    /// </summary>
    public class ViewportSelectionToolExtensibleSetting : NotifyPropertyBase
    {
        private bool _isDirty;
        private ViewportTypeInfo _viewportTypeInfo;
        private long? _viewportTypeId;
        private DateTime? _lastModifiedDateUTC;
        private string _username;
        private bool _isDeleted;

        /// <summary>
        /// Empty means there is no viewport type id, whether the info was cleared or its chain had
        /// a null link.
        /// </summary>
        [JsonIgnore]
        public bool IsEmpty => ViewportTypeId == null;

        [JsonIgnore]
        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                if (_isDirty == value) return;

                _isDirty = value;
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        /// <summary>
        /// Not serialized, so after deserialization this is null while ViewportTypeId keeps the
        /// stored number; setting the id directly never rebuilds the info.
        /// </summary>
        [JsonIgnore]
        public ViewportTypeInfo ViewportTypeInfo
        {
            get { return _viewportTypeInfo; }
            set
            {
                if (Equals(_viewportTypeInfo, value)) return;

                _viewportTypeInfo = value;
                RaisePropertyChanged(nameof(ViewportTypeInfo));
                handleViewportTypeInfoChanged();
            }
        }

        /// <summary>
        /// Runs after every real change of ViewportTypeInfo. The null-conditional chain yields null
        /// when the type or its Id is missing, so a non-null info can still leave the id null.
        /// Either way the setting becomes dirty and IsEmpty is refreshed.
        /// </summary>
        private void handleViewportTypeInfoChanged()
        {
            RefreshProperty(nameof(ViewportTypeInfo));
            if (ViewportTypeInfo != null)
            {
                ViewportTypeId = ViewportTypeInfo?.ViewportType?.Id?.GetIdValue();
            }
            else
            {
                ViewportTypeId = null;
            }

            IsDirty = true;
            RefreshProperty(nameof(IsEmpty));
        }
        
        /// <summary>
        /// Raises IsEmpty because emptiness depends only on this value; it does not touch IsDirty.
        /// </summary>
        public long? ViewportTypeId
        {
            get { return _viewportTypeId; }
            set
            {
                if (Nullable.Equals(_viewportTypeId, value)) return;

                _viewportTypeId = value;
                RaisePropertyChanged(nameof(IsEmpty));
                RaisePropertyChanged(nameof(ViewportTypeId));
            }
        }
        
        /// <summary>
        /// The derived local and friendly dates are raised before the property itself.
        /// </summary>
        public DateTime? LastModifiedDateUTC
        {
            get { return _lastModifiedDateUTC; }
            set
            {
                if (Nullable.Equals(_lastModifiedDateUTC, value)) return;

                _lastModifiedDateUTC = value;
                RaisePropertyChanged(nameof(LastModifiedDateLocalTime));
                RaisePropertyChanged(nameof(FriendlyLastModifiedDate));
                
                RaisePropertyChanged(nameof(LastModifiedDateUTC));
            }
        }
        
        public string Username
        {
            get { return _username; }
            set
            {
                if (string.Equals(_username, value, StringComparison.Ordinal)) return;

                _username = value;
                RaisePropertyChanged(nameof(Username));
            }
        }
        
        /// <summary>
        /// Converted from UTC on every read; null stays null.
        /// </summary>
        [JsonIgnore]
        public DateTime? LastModifiedDateLocalTime
        {
            get
            {
                var lastModifiedDateUTC = LastModifiedDateUTC;
                return lastModifiedDateUTC != null
                    ? DateTimeUtilsLocale.ConvertToLocalTime(lastModifiedDateUTC.Value)
                    : (DateTime?)null;
            }
        }

        [JsonIgnore]
        public string FriendlyLastModifiedDate
        {
            get
            {
                if (LastModifiedDateLocalTime != null)
                    return DateTimeUtilsLocale.GetUserFriendlyDate(LastModifiedDateLocalTime.Value);

                return string.Empty;
            }
        }
        
        [JsonIgnore] 
        public bool IsDeleted
        {
            get { return _isDeleted; }
            set
            {
                if (_isDeleted == value)
                    return;

                _isDeleted = value;
                RaisePropertyChanged(nameof(IsDeleted));
            }
        }

        /// <summary>
        /// The initializer sets IsDirty, then the time and user, then ViewportTypeInfo. A new info
        /// differs from the initial null, so its setter always runs the handler, which sets the id
        /// and marks the setting dirty again.
        /// </summary>
        public static ViewportSelectionToolExtensibleSetting Create(Autodesk.Revit.DB.Element element)
        {
            return new ViewportSelectionToolExtensibleSetting()
            {
                IsDirty = true,
                LastModifiedDateUTC = DateTime.UtcNow, 
                Username = SoapApplication.LicenseInfo?.UserName,
                ViewportTypeInfo = new ViewportTypeInfo()
            };
        }
    }
}
