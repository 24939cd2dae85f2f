/*
 * Callback type that receives a list of IPropertyItem values.
 */
using System.Collections.Generic;
using Soap.GuardianPropertyContract;

namespace Soap.NewDocLoader.Explorer
{
    public delegate void PropertyItemChangeHandler(List<IPropertyItem> propertyItems);
}
