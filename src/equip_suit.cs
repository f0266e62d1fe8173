/*
 * Groups a list of item ids under one integer suit value.
 */
using System.Collections.Generic;

public class equip_suit{

	/// <summary>
	/// Has no initializer, so it is null until assigned.
	/// </summary>
	public List<int> items;
	public int suit;

}
