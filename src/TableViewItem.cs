/*
 * Holds a table view element's position index, read and written through Index and exposed to Lua.
 */
using UnityEngine;
using DG.Tweening;
using XLua;
using System;

// TableView中的elment
[LuaCallCSharp(XLua.GenFlag.No)]
public class TableViewItem : MonoBehaviour 
{   
	int  index;
    
    // 索引
	public int Index  
	{
		get  { return  index; }
		set  { index = value; }
	}
}
