/*
 * Declares EntityMappingManager in the Soap.Mapping namespace as a class without members. It holds
 * no state and no behavior.
 */
using System.Runtime.Caching;
using System.Security.Cryptography;
using Autodesk.Revit.DB.ExtensibleStorage;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Soap.ClientModel.SpecialParameters;
using Soap.GuardianDTOContract;
using Soap.Mapping.ClientModel;
using Soap.Models;
using Soap.Models.Enums;
using Soap.Utils;

namespace Soap.Mapping;

public class EntityMappingManager
{
        
}
