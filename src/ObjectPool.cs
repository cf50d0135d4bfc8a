/*
 * Stack-based pool that pre-creates count objects with a factory delegate and refills the stack
 * with another count objects whenever it runs empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectPool<T> where T : class
{
	short count;
	public delegate T Func();
	Func create_fn;
	Stack<T> objects;
	public ObjectPool(short count, Func fn)
	{
		this.count = count;
		create_fn = fn;
		objects = new Stack<T>(this.count);
		allocate();
	}
	void allocate()
	{
		for (int i = 0; i < count; ++i)
		{
			objects.Push(create_fn());
		}
	}
	/// <summary>
	/// If count is 0, allocate adds nothing, and Pop on the empty stack throws.
	/// </summary>
	public T pop()
	{
		if (objects.Count <= 0)
			allocate();
		return objects.Pop();
	}
	/// <summary>
	/// There is no check for duplicates or for a size limit, so the stack can grow beyond count.
	/// </summary>
	public void push(T obj)
	{
		objects.Push(obj);
	}
}
