/*
 * Builds the store details URL for this package from IVersionName and opens any URL through
 * Device.OpenUri. It also pulls a version number out of page HTML by regex matching, splitting on
 * span markers and parsing with the invariant culture.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using SysaRen.Core.Services.Interfaces;
using Xamarin.Forms;

namespace SysaRen.Droid.Services
{
	public class ApplicationStore : IApplicationStore
	{
		private const string CurrentVersionPatternSeq = @"<div[^>]*?>Current\sVersion</div><span[^>]*?>(.*?)><div[^>]*?>(.*?)><span[^>]*?>(.*?)</span>";
		public string Get_ApplicationStoreUrl()
		{
			var androidVersionName = DependencyService.Get<IVersionName>();
			var packageName = androidVersionName.GetPackageName();

			return $"https://play.google.com/store/apps/details?id={packageName}";
		}
		public double? Get_LastVersionFromHtmlSource(string source)
		{
			Regex RegexObj = new Regex(CurrentVersionPatternSeq);
			Match match = RegexObj.Match(source);
			if (match.Success)
			{
				Match versionMatch = RegexObj.Match(match.Value);
				if (versionMatch.Success)
				{
					// Splitting on the opening and closing span markers puts the text after the
					// second marker in parts[2]; fewer than three pieces yields null.
					var parts = versionMatch.Value.Split(new[] { "<span class=\"htlgb\">", "</span>" }, StringSplitOptions.None);
					var lastVersion = parts.Length > 2 ? parts[2] : null;
					if (!string.IsNullOrEmpty(lastVersion))
					{
						try
						{
							// The invariant culture reads a dot as the decimal separator, so "1.5"
							// gives 1.5, while "1.2.3" throws, is logged, and yields null.
							return double.Parse(lastVersion, CultureInfo.InvariantCulture);
						}
						catch (Exception ex)
						{
							DependencyService.Get<ILog>().Log(exception: ex);
							return null;
						}
					}
					return null;
				}
				return null;
			}
			return null;
		}
		public void RedirectToStore(string url)
		{
			var redirectToStoreUrl = new Uri(url);
			Device.OpenUri(redirectToStoreUrl);
		}
	}
}
