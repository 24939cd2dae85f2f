using System.Runtime.Caching;
using System.Security.Cryptography;
using Autodesk.Revit.DB.ExtensibleStorage;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Soap.ClientModel.SpecialParameters;
using Soap.Common.Extensions;
using Soap.DataModel.Mapping;
using Soap.DataModel.Mapping.Context;
using Soap.DataModel.Mapping.Context.Interface;
using Soap.Enums;
using Soap.GuardianDTOContract;
using Soap.Mapping.ClientModel;
using Soap.Models;
using Soap.Models.Common;
using Soap.Models.Enums;
using Soap.Statics.Factories;
using Soap.Utils;

namespace Soap.Mapping;

/// <summary>
/// Declares no members, so an instance holds no state and does nothing.
/// </summary>
public class EntityMappingManager
{
        
}
