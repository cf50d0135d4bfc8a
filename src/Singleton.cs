using System;

/// <summary>
/// Lazy plain-class singleton created with the parameterless constructor.
/// </summary>
public class Singleton<T> where T : class, new()
{
	static object _syncobj = new object();
	public static T instance
	{
		get
		{
			// The null check is repeated inside the lock, so two threads never each create an
			// instance.
			if (m_instance == null)
			{
				lock (_syncobj)
				{
					if (m_instance == null)
						m_instance = Activator.CreateInstance<T>();
				}
			}

			return m_instance;
		}
	}

	private static volatile T m_instance;
}
