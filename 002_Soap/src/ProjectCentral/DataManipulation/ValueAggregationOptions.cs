namespace Soap.ProjectCentral.DataManipulation
{
    /// <summary>
    /// What type of aggregation to perform on a collection of records.
    /// </summary>
    public enum ValueAggregationOptions
    {
        /// <summary>
        /// Sum is 0 and the default aggregation.
        /// </summary>
        Sum = 0,
        Average = 1
    }
}
