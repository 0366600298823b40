/*
 * Shows the stolen items inside the car one at a time as they are delivered, and can hide or
 * toggle all of them.
 */
using UnityEngine;


public class Thief_Car_Count : MonoBehaviour {
	public GameObject[] Steal_obj;
	public int Count;
	public int Limit;
	
	/// <summary>
	/// A Count of 1 shows Steal_obj[0]; deliveries beyond the array length are counted but show
	/// nothing.
	/// </summary>
	public void Add_Obj()
	{
		Count++;
		if (Count <= Steal_obj.Length)
		{
			Steal_obj[Count-1].SetActive(true);
		}
	}
	public void Clean_obj()
	{
		for (int i =0; i < Steal_obj.Length;i++)
		{
			Steal_obj[i].SetActive(false);
		}
	}
	/// <summary>
	/// Editor toggle driven by the first item's state; it also untags every item.
	/// </summary>
	[ContextMenu("Enable_Disable_obj")]
	public void Enable_Disable_obj()
	{
		if (Steal_obj[0].activeSelf == false)
		{
			for (int i =0; i < Steal_obj.Length;i++)
			{
				Steal_obj[i].SetActive(true);
				Steal_obj[i].tag = "Untagged";
			}
		}
		else
		{
			for (int i =0; i < Steal_obj.Length;i++)
			{
				Steal_obj[i].SetActive(false);
				Steal_obj[i].tag = "Untagged";
			}
		}
	}
}
