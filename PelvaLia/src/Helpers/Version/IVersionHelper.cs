namespace PelvaLia.Helpers.Version
{
	using System.Threading.Tasks;

	using PelvaLia.Models;

	/// <summary>
	/// The app version check interface.
	/// </summary>
	public interface IVersionHelper
	{
		/// <summary>
		/// Gets installed version number
		/// </summary>
		/// <value>Version number</value>
		string InstalledVersionNumber { get; }

		/// <summary>
		/// Determines whether installed version is the latest version
		/// </summary>
		/// <returns><c>true</c> if installed version is the latest version; otherwise, <c>false</c>.</returns>
		Task<bool> IsUsingLatestVersion();

		/// <summary>
		/// Gets the latest version from the respective store
		/// </summary>
		/// <returns>The latest version.</returns>
		Task<MobileVersion> GetLatestVersion();

		/// <summary>
		/// Gets the latest version number from the store
		/// </summary>
		/// <returns>The latest version number.</returns>
		Task<string> GetLatestVersionNumber();

		/// <summary>
		/// Launches the app in store so that user can download the latest app.
		/// </summary>
		Task OpenAppInStore();
	}
}
