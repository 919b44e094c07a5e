using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A fixed array seen through a rotation: [0] is the element at the current start, and MoveNext / MovePrevious
/// turn the start by one.
/// </summary>
public class CyclicArray<T> : IEnumerable<T>
{
	#region private parameters
	private T[] m_array;
	private int m_nStart;
	#endregion

	public CyclicArray(T[] array, int nStart)
	{
		m_array = array;
		m_nStart = nStart;
	}

	public static implicit operator CyclicArray<T>(T[] array)
	{
		return new CyclicArray<T>(array, 0);
	}

	#region properties
	public int Length
	{
		get { return m_array.Length; }
	}

	public T this[int nIndex]
	{
		get { return m_array[ToArrayIndex(nIndex)]; }
		set { m_array[ToArrayIndex(nIndex)] = value; }
	}
	#endregion

	#region public methods
	/// <summary>
	/// Index relative to the rotation, -1 when the element is not there.
	/// </summary>
	public int IndexOf(T item)
	{
		int nIndex = System.Array.IndexOf(m_array, item);
		return nIndex < 0 ? -1 : (nIndex - m_nStart + m_array.Length) % m_array.Length;
	}

	public void MoveNext()
	{
		m_nStart = ToArrayIndex(1);
	}

	public void MovePrevious()
	{
		m_nStart = ToArrayIndex(-1);
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < m_array.Length; i++)
			yield return this[i];
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
	#endregion

	private int ToArrayIndex(int nIndex)
	{
		int nLength = m_array.Length;
		return ((m_nStart + nIndex) % nLength + nLength) % nLength;
	}
}
