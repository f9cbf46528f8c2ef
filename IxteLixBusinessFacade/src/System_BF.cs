/*
 * Internal wrapper that fetches a dictionary table by code through System_DA.
 */
using System.Data;

using IxteLix.Common.Log;
using IxteLix.DataAccess;

namespace IxteLix.BusinessFacade
{
	class System_BF
	{
		public DataTable SelectDic(string dicCode)
		{
			System_DA da = new System_DA();
			return da.SelectDic(dicCode);
		}
	}
}
