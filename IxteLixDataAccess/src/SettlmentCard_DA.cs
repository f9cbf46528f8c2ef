using System.Data.SqlClient;
using IxteLix.Common;

namespace IxteLix.DataAccess
{
	/// <summary>
	/// 社保卡操作DA类
	/// </summary>
	class SettlmentCard_DA
	{
		#region 构造方法
		/// <summary>
		/// 默认构造方法
		/// </summary>
		public  SettlmentCard_DA()
		{
		}
		#endregion
	}
}
