/*
 * Exposes content size limits and async access to the content as plain and rich text.
 */
namespace Soap.Messaging;

public interface IViewManager
{
    double? ExtentHeight { get; set; }
    double? ExtentWidth { get; set; }
    double? ContentMinWidth { get; set; }
    Task<string> GetPlainTextContentAsync();
    Task<string> GetRichTextContentAsync();
    bool IsContentEmpty();
}
