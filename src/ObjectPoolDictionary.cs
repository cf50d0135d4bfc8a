/*
 * Keyed store of class objects built on a Dictionary. It adds overwrite-on-add, null-on-miss
 * lookup and a sweep that removes entries whose objects are null or destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPoolDictionary<T, K> where K : class
{
	protected Dictionary<T, K> dictObject = new Dictionary<T, K>();

	public int Count { get { return dictObject.Count; } }
	public Dictionary<T, K>.ValueCollection Values { get { return dictObject.Values; } }

	/// <summary>
	/// An existing key is overwritten rather than throwing, as Dictionary.Add would.
	/// </summary>
	public void Add(T _key, K _object)
	{
		dictObject[_key] = _object;
	}

	public void Remove(T _key)
	{
		if (dictObject.ContainsKey(_key))
			dictObject.Remove(_key);
	}

	/// <summary>
	/// Returns null when the key is absent instead of throwing.
	/// </summary>
	public K Find(T _key)
	{
		K value = null;
		if (dictObject.TryGetValue(_key, out value))
			return value;
		return null;
	}

	public bool Contains(T _key)
	{
		return dictObject.ContainsKey(_key);
	}

	public bool ContainsObject(K _object)
	{
		return dictObject.ContainsValue(_object);
	}

	/// <summary>
	/// Keys are gathered first and removed afterwards, because removing entries while enumerating
	/// Keys throws. The Object test relies on Unity's overloaded equality, so destroyed components
	/// or GameObjects that are not yet null references are also removed.
	/// </summary>
	public void RefineNull()
	{
		List<T> list = new List<T>();

		foreach (T key in dictObject.Keys)
			if (dictObject[key] == null || dictObject[key] is Object unityObject && unityObject == null)
				list.Add(key);

		for (int i = 0; i < list.Count; i++)
			dictObject.Remove(list[i]);
	}
}
