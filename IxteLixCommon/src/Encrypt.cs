using System;
using System.Security.Cryptography;
using System.Text;

namespace IxteLix.Common
{
	/// <summary>
	/// 加密类: one-way, deterministic (MD5 of the UTF-8 text, 32 upper-case hex digits), as
	/// CheckDeviceRight needs to match tSysDevice.sDeviceSAMCode; the seed stores upper(md5(code)).
	/// </summary>
	public class Encrypt
	{
		public Encrypt()
		{
		}

		public string Encryption(string str)
		{
			using(MD5 md5=MD5.Create())
			{
				byte[] hash=md5.ComputeHash(Encoding.UTF8.GetBytes(str));
				return BitConverter.ToString(hash).Replace("-","");
			}
		}
	}
}
