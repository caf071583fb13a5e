using System.Collections;

/// <summary>
/// Objects kept by name (asset bundles, textures): Set replaces an entry of the same name, Search gives null
/// for an unknown name.
/// </summary>
public class CMNCache
{
	private Hashtable m_Hash = new Hashtable();

	public object Search(string name)
	{
		if (name == null)
		{
			return null;
		}
		return m_Hash[name];
	}

	public void Set(string name, object obj)
	{
		if (name != null)
		{
			m_Hash[name] = obj;
		}
	}

	public void Remove(string name)
	{
		if (name != null)
		{
			m_Hash.Remove(name);
		}
	}

	public Hashtable Hash()
	{
		return m_Hash;
	}

	public void Clear()
	{
		m_Hash.Clear();
	}
}
