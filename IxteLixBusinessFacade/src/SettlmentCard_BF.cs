/*
 * Declares the operations for settlement cards, their account-opening records and their account
 * authentication results: query, set, add and delete. None of the methods reads its arguments or
 * touches any store. The two query methods return null, and all the others return true, so every
 * call reports success and has no side effects.
 */
using System;
using System.Data ;
using IxteLix.Common.Log;
using IxteLix.DataAccess;

namespace IxteLix.BusinessFacade
{
	public class SettlmentCard_BF
	{
        /// <summary>
        /// 查询结算卡信息
        /// </summary>
        public DataSet GetSCardInfo(string cardNo)
        {
            // Returns null for any card number, so callers must null-check before reading tables
            // from the result.
            return null;
        }

        /// <summary>
        /// 设置结算卡
        /// </summary>
        public bool SetSCardInfo(ref DataSet  cardInfo ) 
        { 
            // The ref DataSet is left exactly as passed in, and true is returned.
            return true; 
        }

        /// <summary>
        /// 增加结算卡信息
        /// </summary>
        public bool InsertSCardInfo(string sSettlmentCardNo, string sEnterpriseName,
                                              string sCardholderName, string sOrganizationCode,
                                              string sTaxNo, string sCEProvidesName, string sRegisterAreaCode)
        {
            // True is returned for any arguments, including null or empty strings.
            return true;
        }

        /// <summary>
        /// 增加结算卡开户信息
        /// </summary>
        public bool InsertAccountInfo(string sSettlmentCardNo, string sAccountNo,
                                                DateTime dOpenAccountDate, int nAccountType,
                                                DateTime dInspectionDate, string sOAPermitsNo,
                                                string sOAPermitsApproveNo, string sOpenAccountBankCode, string sOpenAccountBankName)
        {
            return true;
        }


        /// <summary>
        ///  删除结算卡开户信息
        /// </summary>
        public bool DeleteAccountInfo(string sSettlmentCardNo, string sAccountNo)
        {
            return true;
        }

        /// <summary>
        /// 删除指定结算卡信息
        /// </summary>
        public bool DeleteSCardInfo(string sSettlmentCardNo)
        {
            return true;
        }
        
        /// <summary>
        /// 新增一条账户账户认证结果
        /// </summary>
        public bool InsertSCardAuthResult(string sAccountNo, DateTime dAuthTime,
                                                    string sSettlmentCardNo, string sAuthResult,
                                                    string sOperaterName)
        {
            return true;
        }

        /// <summary>
        /// 删除指定日期前的账户认证结果
        /// </summary>
        public bool DeleteSCardAuthResult(DateTime dBeginAuthTime, DateTime dEndAuthTime)
        {
            // The range bounds are not checked, and true is returned for any pair, including one
            // whose begin is after its end.
            return true;
        }

        /// <summary>
        /// 查询账户认证结果
        /// </summary>
        public DataSet FindSCardAuthResult(DateTime dBeginAuthTime, DateTime dEndAuthTime)
        {

            // Returns null for any range, so callers must null-check the DataSet.
            return null;
        }

	}
}
