/*
 * Bundle metadata as string properties named after property-list bundle keys.
 */
namespace Common.Core.Interfaces
{
	public interface IDocumentInfo
	{
		string CFBundleIdentifier { get; set; }
		string CFBundleInfoDictionaryVersion { get; set; }
		string CFBundleName { get; set; }
		string CFBundlePackageType { get; set; }
		string CFBundleShortVersionString { get; set; }
		string CFBundleVersion { get; set; }
		string MPMainBundleIdentifier { get; set; }
	}
}
