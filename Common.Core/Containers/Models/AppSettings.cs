/*
 * Mutable settings holder kept in AppStorages.AppSettings; its ProcessingSettings is passed to the
 * PresetsStorage constructor.
 */
using System;
using Common.Core.Containers.Interfaces;
using Common.Core.DataModels;
using Common.Infrastructure.Logics;

namespace Common.Core.Containers.Models
{
    public class AppSettings : IAppSettings
    {
		public bool IsRawDevelopApplyInLoadImage { get; set; }
		public ProcessingSettings ProcessingSettings { get; set; }
		public Uri AppIconUri { get; set; }
		
		/// <summary>
		/// The choice is made at each call from ApplicationHelper.Instance.IsLuminar. When it is
		/// set, the result is "lmp", otherwise "maup". withDot false drops the leading dot, so flag
		/// set with withDot true gives ".lmp".
		/// </summary>
		public string GetPresetExtension(bool withDot = true)
        {
			string dot = withDot ? "." : String.Empty;
			if (!ApplicationHelper.Instance.IsLuminar)
			{
				return $"{dot}maup";
			}
			else
			{
				return $"{dot}lmp";
			}
        }
	}
}
