/*
 * Contract exposing the single raw-develop flag that AppSettings implements.
 */
namespace Common.Core.Containers.Interfaces
{
    public interface IAppSettings
    {
		bool IsRawDevelopApplyInLoadImage { get; set; }
	}
}
