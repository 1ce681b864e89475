#pragma warning disable 1591

namespace GartaRo {
	
	
	/// <summary>
	/// Class containing all of the package specific resource IDs.
	/// </summary>
	public partial class Resource {
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
	}
}
#pragma warning restore 1591
