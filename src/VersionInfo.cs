#if !(UNITY_5_3 || UNITY_5_3_OR_NEWER)
using System.Diagnostics;
#else
using UnityEngine;
#endif

namespace LorleVan
{
	#if !(UNITY_5_3 || UNITY_5_3_OR_NEWER)
	[DebuggerDisplay("ForceGameUpdate = {ForceGameUpdate}, LatestGameVersion = {LatestGameVersion}, GameUpdateUrl = {GameUpdateUrl}")]
	#endif
	public class VersionInfo
	{
		public VersionInfo()
		{
		}

		public bool ForceGameUpdate
		{
			get;
			set;
		}

		public string LatestGameVersion
		{
			get;
			set;
		}

		public string GameUpdateUrl
		{
			get;
			set;
		}
	}
}
