#if !(UNITY_5_3 || UNITY_5_3_OR_NEWER)
using System.Diagnostics;
#endif

namespace LorleVan
{
	#if !(UNITY_5_3 || UNITY_5_3_OR_NEWER)
	[DebuggerDisplay("First = {First}, Second = {Second}")]
	#endif
	public struct Pair<T1, T2>
	{
		public Pair(T1 f, T2 s)
		{
			First = f;
			Second = s;
		}

		public T1 First
		{
			get;
            set;
		}

		public T2 Second
		{
			get;
            set;
		}
    }
}
