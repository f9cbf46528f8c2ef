/*
 * Converts between a tag's 12-byte EPC data and a 22-character ID string through RFIDUtil, and
 * holds a tag's EPC, TID and user-data byte arrays. InitKeyLib hands a key file path to RFIDUtil.
 * The overload taking a path also stores it in the static KeyFileName, so later parameterless
 * calls reuse that path.
 */
namespace IxteLix.RFID
{
    public class TagID
    {
        private const int TIDDATA_SIZE = 16;
        private const int EPCDATA_SIZE = 12;
        private const int ID_SIZE = 22;
        private const int USERDATA_SIZE = 2048;
        public byte[] EPCData;
        public byte[] TID;
        public byte[] UserData;

        public static string KeyFileName = @"\Flash Disk\key.bin";

        public TagID()
        {
            EPCData = new byte[EPCDATA_SIZE];
            TID = new byte[TIDDATA_SIZE];
            UserData = new byte[USERDATA_SIZE];
        }

        /// <summary>
        /// Keeps the given arrays as they are, without size checks, so their lengths can differ
        /// from those the default constructor allocates.
        /// </summary>
        public TagID(byte[] epc, byte[] tid, byte[] user)
        {
            this.EPCData = epc;
            this.TID = tid;
            this.UserData = user;
        }

        static public bool InitKeyLib()
        {
            return RFIDUtil.InitKeyLib(KeyFileName);
        }

        static public bool InitKeyLib(string keyFileName)
        {
            KeyFileName = keyFileName;
            return RFIDUtil.InitKeyLib(keyFileName);
        }

        static public string ConvertDataToID(byte[] data)
        {
			// Any length other than 12 returns an empty string without calling the decoder.
			if( data.Length != EPCDATA_SIZE )
			{
				return string.Empty;
			}

            string strTemp = RFIDUtil.DecodeTagID(data, EPCDATA_SIZE);
            // Decoded text longer than 22 characters is cut to its first 22.
            if (strTemp.Length > ID_SIZE)
            {
                return strTemp.Substring(0, ID_SIZE);
            }
            return strTemp;
        }

        static public byte[] ConvertIDToData(string id)
        {
            // Only a 22-character ID is encoded. Other lengths, and a failed encoding, return null
            // rather than a partly filled array.
            if (id.Length != ID_SIZE)
            {
                return null;
            }
            byte[] data = new byte[EPCDATA_SIZE];
            if (RFIDUtil.EncodeTagID(id, data))
            {
                return data;
            }
            return null;
        }

    }
}
