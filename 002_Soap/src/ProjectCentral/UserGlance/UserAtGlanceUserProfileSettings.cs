/*
 * Carries a serializable list of ExtendedDataGridColumnSettings as the only content of this
 * settings object, with no behavior of its own.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.DB;
using Soap;
using Soap.Utils;
using Soap.Models;
using Soap.Mapping;
using Soap.MVVM;
using Soap.ProjectCentral;
using Soap.CustomControls.ExtendedDataGrid;

namespace Soap.ProjectCentral.UserGlance
{
    [Serializable]
    public class UserAtGlanceUserProfileSettings
    {
        public List<ExtendedDataGridColumnSettings> ColumnSettings { get; set; }
    }
}
