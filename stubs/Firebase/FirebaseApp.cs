// Stands in for the Firebase SDK's FirebaseApp: the device's dependency check (Google Play services present) and the default app it creates.
using System.Threading.Tasks;

namespace Firebase
{
	public enum DependencyStatus { Available, UnavailableMissing, UnavailableOther }

	public sealed class FirebaseApp
	{
		static FirebaseApp defaultInstance;
		public static DependencyStatus DeviceStatus { get; set; } = DependencyStatus.Available;
		public static FirebaseApp DefaultInstance { get { return defaultInstance = defaultInstance ?? new FirebaseApp(); } }

		/// <summary>
		/// This stub reports DeviceStatus as set, while Firebase checks the device itself.
		/// </summary>
		public static Task<DependencyStatus> CheckAndFixDependenciesAsync() { return Task.Run(() => DeviceStatus); }
	}
}
