#if !(UNITY_5_3 || UNITY_5_3_OR_NEWER)
using System.Diagnostics;
#else
using UnityEngine;
#endif

namespace LorleVan
{
	#if !(UNITY_5_3 || UNITY_5_3_OR_NEWER)
	[DebuggerDisplay("GameVersion = {GameVersion}, InternalGameVersion = {InternalGameVersion}, CheckVersionUrl = {CheckVersionUrl}")]
	#endif
	public class BuildInfo
	{
		public BuildInfo()
		{
		}

		public string GameVersion
		{
			get;
			set;
		}

		public int InternalGameVersion
		{
			get;
			set;
		}

		public string CheckVersionUrl
		{
			get;
			set;
		}
	}
}
