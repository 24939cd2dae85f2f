/*
 * One page of a paged result: its items, Top and Skip values, an optional total count and
 * continuation tokens.
 */
namespace Soap.MVVM;

public interface IPagedDataResponse<T> where T : class
{
    #region Public Methods

    string? ContinuationToken { get; set; }
    string? CustomaPagingContinuationCode { get; set; }

    IList<T> GetDataList();

    int Top { get; set; }
    int Skip { get; set; }
    long? TotalRecordCount { get; set; }

    #endregion Public Methods
}
