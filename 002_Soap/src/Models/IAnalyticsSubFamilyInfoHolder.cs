/*
 * Implementers must expose a readable and settable SubFamily property named OwnerFamilyInfo.
 */
namespace Soap.Models;

public interface IAnalyticsSubFamilyInfoHolder
{
    SubFamily OwnerFamilyInfo { get; set; }
}
