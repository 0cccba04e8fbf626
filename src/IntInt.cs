/// <summary>
/// A pair of ints usable as a dictionary key: two pairs are equal when both values are.
/// </summary>
public class IntInt
{
	public int m_nValue1;
	public int m_nValue2;

	public IntInt(int nValue1, int nValue2)
	{
		m_nValue1 = nValue1;
		m_nValue2 = nValue2;
	}

	public override bool Equals(object obj)
	{
		IntInt other = obj as IntInt;
		if (other == null)
			return false;

		return m_nValue1 == other.m_nValue1 && m_nValue2 == other.m_nValue2;
	}

	public override int GetHashCode()
	{
		return m_nValue1 * 397 ^ m_nValue2;
	}
}
