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
			// The null check sits outside the lock and is not repeated inside, so two threads can
			// each create an instance.
			if (m_instance == null)
			{
				lock (_syncobj)
				{
					m_instance = Activator.CreateInstance<T>();
				}
			}

			return m_instance;
		}
	}

	private static volatile T m_instance;
}
