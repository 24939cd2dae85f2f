/*
 * Carries one parameter value with its parameter identifier, format options and dimension-equality
 * formula details.
 */
using System.Collections.Generic;

namespace Soap.Models
{
  public class GuardianParameterValueData
  {
    public string GuardianParameterGuid { get; set; }

    public string ParameterValue { get; set; }

    public FormatOptionInfo FormatOptions { get; set; }

    public IList<DimensionEqualityFormula> DimensionEqualityFormulaDetails { get; set; }
  }
}
