namespace IxteLix.Common.Log
{
	/// <summary>
	/// 日志: the business facade names this namespace in its using lines but calls nothing in it;
	/// this empty type only makes the namespace exist.
	/// </summary>
	public static class SysLog
	{
	}
}
