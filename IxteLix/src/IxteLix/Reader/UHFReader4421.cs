/*
 * Static wrappers over LibUHFReader4421.dll for a UHF tag reader: they initialize and close it,
 * read a tag ID, and read or write Class1Gen2 memory banks by block. Reader power is switched
 * separately through GPIO 13 in CommonUtils. BeepSound reuses the shared beeper and its timer in
 * Beep. Native results come back unchanged, and no wrapper catches exceptions.
 */
using System.Text;
using System.Runtime.InteropServices;
using IxteLix.CommonUtils;

namespace IxteLix.Reader
{
	/// <summary>
	/// Summary description for UHFReader4421.
	/// </summary>
	public class UHFReader4421
	{
		//每次只选取一个标签
		public enum SelectFlag : int
		{
			SingleTag = 0x20,	//单一读取
			MultilTag = 0x22	//循环读取
		};

		//标签类型
		public enum TagType : int
		{
			Class1Gen2 = 0x82,	
			Iso18000_B = 0x83	
		} ;

		//当标签类型为Class1Gen2时，其存储空间的分配
		//Reserved(00b) :访问密码(32 bits) 和销毁密码 (32 Bits).
		//EPC (01b) : 类似计算机主机中硬盘上的 MBR (Master Boot Record)，MBR 包含了其它关于数据读取的信息，
		//USER(11b):   基于EPC标准或是自定义的数据格式，同时可以使用其它软件实现对于标签的读写
		//TID（10b） : EPC global 会对 IC 制造商所指定的序号进行登录，即标签的产品身份，产品的身份不能修改
		public enum Class1Gen2Bank : int
		{
			Reserved = 0,	
			EPC = 1,		
			TID = 2,	
			USER = 3	
		} ;

		[DllImport("LibUHFReader4421.dll")]
		private static extern bool test(StringBuilder str,int a, ref int b,string c);

		[DllImport("LibUHFReader4421.dll")]
		private static extern bool	MyInitReader();

		[DllImport("LibUHFReader4421.dll")]
		private static extern void	MyCloseReader();

		[DllImport("LibUHFReader4421.dll")]
		private static extern bool	MyReadTagID(byte[] TagId,ref int IdLen);
	
		[DllImport("LibUHFReader4421.dll")]
		private static extern bool	MyReadTagGen2(Class1Gen2Bank Gen2BankSelect, int StartBlockAddr,
			int NumBlocks, byte[] BlockData);

		[DllImport("LibUHFReader4421.dll")]
		private static extern bool	MyWriteTagGen2(Class1Gen2Bank Gen2BankSelect, int StartBlockAddr,
			int NumBlocks, byte[] BlockDataToWrite);


		/// <summary>
		/// Returns true whatever ClearGpio reports; PowerOn does the same with SetGpio.
		/// </summary>
		public static bool	PowerOff() 
		{
			CommonUtils.CommonUtils.ClearGpio(13u);
			return true;
		}

		public static bool	PowerOn() 
		{
			CommonUtils.CommonUtils.SetGpio(13u);
			return true;
		}

		public static bool	InitReader()
		{
			return MyInitReader();
		}

		public static void	CloseReader()
		{
			MyCloseReader();
		}

		/// <summary>
		/// Makes no native call and always returns true.
		/// </summary>
		public static bool	RstReader()
		{
			return true;
		}

		/// <summary>
		/// The native call fills the caller's array in place; the ref on TagId never replaces it.
		/// IdLen goes by reference, so the native side can change it.
		/// </summary>
		public static bool	ReadTagID(ref byte[] TagId, ref int IdLen)
		{
			return MyReadTagID(TagId, ref IdLen);
		}

		public static bool  ReadTagGen2(Class1Gen2Bank Gen2BankSelect, int StartBlockAddr, int NumBlocks, ref byte [] BlockData)
		{
			return MyReadTagGen2(Gen2BankSelect, StartBlockAddr, NumBlocks, BlockData);
		}

		public static bool WriteTagGen2(Class1Gen2Bank Gen2BankSelect, int StartBlockAddr, int 
			NumBlocks, ref byte[] BlockDataToWrite)
		{
			return MyWriteTagGen2(Gen2BankSelect, StartBlockAddr, NumBlocks, BlockDataToWrite);
		}

		public static void BeepSound()
		{
            Beep.BeepOne();
		}

		/// <summary>
		/// Every member is static, and an instance holds no state.
		/// </summary>
		public UHFReader4421()
		{
		}

		//mark for debug
		public static bool test(ref int bb,ref StringBuilder str)
		{
			// Calls the native test entry with the fixed arguments 10 and "abcdef"; str and bb
			// pass through to it.
			return test(str, 10, ref bb, "abcdef");
		}

	}
}
