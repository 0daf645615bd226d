/*
 * Holds shared return-code constants, a not-found index, and one static StringBuilder that any
 * caller may reuse when building strings.
 */
using System.Text;
using DragonBones;

////////////////////////////////////////////////////////////////////////////////////////////////////
//1.为了方便写代码，给一些类型定义定义别名
using BYTE = System.Byte;

//2.系统函数返回值的宏定义
public class CoreGlobal
{
	public const int S_OK 		= 1;
	public const int S_FALSE 	= 0;
	public const int S_ERROR 	= -1;

	//INDEX_NONE
	public const int INDEX_NONE = -1;

	//动态构造一个字符串 的缓存
	public static StringBuilder s_strBuilder = new StringBuilder();
}
