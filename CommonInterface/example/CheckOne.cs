using System;
using CommonInterface;

// Logs in to a check centre through CommInterface and checks one person.
// mono out/CheckOne.exe INTERFACE HOST:PORT USER PASSWORD ORGCODE CARDNO NAME [DATAFOLDER]
class CheckOne
{
    static int Main(string[] args)
    {
        if (args.Length < 7)
        {
            Console.WriteLine("usage: CheckOne INTERFACE HOST:PORT USER PASSWORD ORGCODE CARDNO NAME [DATAFOLDER]");
            return 2;
        }
        string result;
        if (!CommInterface.Common_ValidUser(args[0], args[1], args[2], args[2], args[3], 0, "", out result))
        {
            Console.WriteLine("login failed");
            return 1;
        }
        if (args.Length > 7) CommInterface.gl_datasavepath = args[7];
        string name, no, police, code, text, html;
        bool ok = CommInterface.Common_CheckCustomInfo(args[0], args[1], args[4], args[5], args[6], "1", "0001", 0, "",
            out name, out no, out police, out code, out text, out html);
        Console.WriteLine("replied: " + ok + "  code: " + code + "  " + text);
        Console.WriteLine("office: " + police + "  photo bytes: " + CommInterface.Common_PicLen());
        return ok ? 0 : 1;
    }
}
