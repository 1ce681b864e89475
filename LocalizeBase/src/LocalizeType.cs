/// <summary>
/// Values are fixed; default(LocalizeType) is 0, which names no member.
/// </summary>
public enum LocalizeType
{
	en = 1,
	ru = 2,
	/// <summary>
	/// none takes 3, so new languages must append, not renumber.
	/// </summary>
	none = 3,
	fr = 4,
	es = 5,
	pt = 6,
	ja = 7,
	tr = 8,
	/// <summary>
	/// Second names of en and ru, used where a culture is picked.
	/// </summary>
	EnUs = en,
	RuRu = ru
}
