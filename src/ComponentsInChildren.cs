/*
 * Collects every component of type T found on the descendants of a transform, excluding the
 * transform itself; each child's own descendants are added before the child.
 */
using System.Collections.Generic;
using UnityEngine;

public class ComponentsInChildren<T>
{
	public List<T> comps = new List<T>();
	
	public ComponentsInChildren(Transform t)
	{
		this.comps.Clear();
		this.ProcessTransform(t);
	}
	
	public void ProcessTransform(Transform tx)
	{
		for (int i = 0; i < tx.childCount; i++)
		{
			if (tx.GetChild(i).childCount > 0)
			{
				this.ProcessTransform(tx.GetChild(i));
			}
			T component = tx.GetChild(i).GetComponent<T>();
			if (component != null)
			{
				this.comps.Add(component);
			}
		}
	}
}
