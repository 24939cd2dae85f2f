/*
 * Exposes a delegate through the Target property.
 */
using System;

namespace Soap.Prism.Events
{
    public interface IDelegateReference
    {
        Delegate Target { get; }
    }
}
