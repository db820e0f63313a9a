/// <summary>
/// Copies an array and cycles through it: GetNext returns the item then advances, GetCurrent reads
/// without advancing.
/// </summary>
public class BufferRing<T>
{
	private int m_size;

	private T[] m_buffer;
	private int m_index;

	public BufferRing(T[] data)
	{
		m_size = data.Length;

		m_buffer = new T[m_size];

		System.Array.Copy(data, m_buffer, m_size);
	}

	public T GetCurrent()
	{
		return m_buffer[m_index % m_size];
	}

	public T GetNext()
	{
		return m_buffer[m_index++ % m_size];
	}
}
