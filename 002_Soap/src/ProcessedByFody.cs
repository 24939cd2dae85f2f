/*
 * Holds version strings as internal constants, one per named build tool.
 */
using System.Runtime.CompilerServices;
// ReSharper disable InconsistentNaming

internal class ProcessedByFody
{
    internal const string FodyVersion = "3.0.3.0";
    internal const string PropertyChanged = "2.5.6.0";
    internal const string Costura = "2.0.1.0";
}
