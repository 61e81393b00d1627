#if !(UNITY_5_3 || UNITY_5_3_OR_NEWER)
using System.Diagnostics;
#endif

namespace LorleVan
{
	#if !(UNITY_5_3 || UNITY_5_3_OR_NEWER)
	[DebuggerDisplay("First = {First}, Second = {Second}")]
	#endif
	public class ObjectPair
	{
		public ObjectPair(object first, object second)
		{
			First = first;
			Second = second;
		}

		public object First
		{
			get;
			set;
		}

		public object Second
		{
			get;
			set;
		}
	}
}
