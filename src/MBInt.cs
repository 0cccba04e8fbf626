using System;

/// <summary>
/// An int kept masked in memory, so a memory scanner does not find the plain value. Setting Val
/// tells m_onChangeDelegate the new value.
/// </summary>
public class MBInt
{
	public delegate void OnChangeDelegate(int nValue);
	public OnChangeDelegate m_onChangeDelegate;

	private static Random s_random = new Random();

	private int m_nMask;
	private int m_nMasked;

	public MBInt(int nValue)
	{
		lock (s_random)
		{
			m_nMask = s_random.Next(int.MinValue, int.MaxValue);
		}
		m_nMasked = nValue ^ m_nMask;
	}

	public int Val
	{
		get
		{
			return m_nMasked ^ m_nMask;
		}
		set
		{
			m_nMasked = value ^ m_nMask;

			if (m_onChangeDelegate != null)
				m_onChangeDelegate(value);
		}
	}

	public override string ToString()
	{
		return Val.ToString();
	}
}
