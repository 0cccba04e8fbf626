using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Stack that can also take out an entry from the middle. Enumeration and ElementAt go from the
/// top (index 0) down to the bottom, as with Stack.
/// </summary>
public class MBStack<T> : IEnumerable<T>
{
	// The last element of the list is the top.
	private List<T> m_list = new List<T>();

	public int Count
	{
		get { return m_list.Count; }
	}

	public void Push(T item)
	{
		m_list.Add(item);
	}

	// Pop and Peek throw on an empty stack, as Stack does.
	public T Pop()
	{
		if (m_list.Count == 0)
			throw new InvalidOperationException("MBStack is empty");

		T item = m_list[m_list.Count - 1];
		m_list.RemoveAt(m_list.Count - 1);
		return item;
	}

	public T Peek()
	{
		if (m_list.Count == 0)
			throw new InvalidOperationException("MBStack is empty");

		return m_list[m_list.Count - 1];
	}

	public T ElementAt(int index)
	{
		return m_list[m_list.Count - 1 - index];
	}

	// Removes the entry nearest the top.
	public bool Remove(T item)
	{
		int index = m_list.LastIndexOf(item);
		if (index < 0)
			return false;

		m_list.RemoveAt(index);
		return true;
	}

	public void Clear()
	{
		m_list.Clear();
	}

	/// <summary>
	/// A copy in top-first order; changing it does not change the stack.
	/// </summary>
	public List<T> GetList()
	{
		List<T> list = new List<T>(m_list);
		list.Reverse();
		return list;
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = m_list.Count - 1; i >= 0; i--)
		{
			yield return m_list[i];
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
