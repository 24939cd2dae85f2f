/*
 * Empty model that holds no data and has only a parameterless constructor.
 */
namespace Soap.Models;

public class AnalyticsProject
{
	public AnalyticsProject()
	{
	}
}
