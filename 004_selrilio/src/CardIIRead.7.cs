using System;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using IDCardProc;
using WinHelper;
using PerUtils;
using InteroptDll;
using ProtocalControl;
using Microsoft.WindowsCE.Forms;
using System.Security.Cryptography;
using System.Xml.Serialization;
using MyComponents;

namespace selrilio
{
    public partial class CardIIRead : Form
    {
        private System.IO.Ports.SerialPort serialPort2;
        bool openthread_net = false;

        private static IDCardProc.IDCardReader.IDCardInfo idcardinfo;

        private byte[] idcardbuff {get;set;}
        private ushort[] idcardlen {get;set;}

        /// <summary>
        /// Reader loop: hunts byte by byte for the header AA AA AA 96 69, reads a two-byte
        /// big-endian length, then either consumes a short frame or handles a card frame. Runs
        /// until openthread_net is cleared; any exception from the port ends the loop silently.
        /// </summary>
        private void serialproc_net()
        {
            ushort len = 0;
            byte[] bytebuffer1 = new byte[2048];
            byte[] bytebuffer = new byte[2048];
            try
            {
                while (openthread_net)
                {
                    // A mismatch at any header byte drops back to searching from the next byte, so
                    // a partial header never stalls the loop.
                    int readlength = serialPort2.Read(bytebuffer, 0, 1);
                    if (readlength == 1 && bytebuffer[0] == 0xAA)
                    {
                        readlength = serialPort2.Read(bytebuffer, 1, 1);
                        if (readlength == 1 && bytebuffer[1] == 0xAA)
                        {
                            readlength = serialPort2.Read(bytebuffer, 2, 1);
                            if (readlength == 1 && bytebuffer[2] == 0xAA)
                            {
                                readlength = serialPort2.Read(bytebuffer, 3, 1);
                                if (readlength == 1 && bytebuffer[3] == 0x96)
                                {
                                    readlength = serialPort2.Read(bytebuffer, 4, 1);

                                    if (readlength == 1 && bytebuffer[4] == 0x69)
                                    {
                                        readlength = serialPort2.Read(bytebuffer, 5, 2);
                                        try
                                        {
                                            // Length is high byte first, for example bytes 0x05
                                            // 0x08 give 0x0508 = 1288.
                                            len = (ushort)(bytebuffer[5] << 8);
                                            len |= (bytebuffer[6] );

                                            // The frame plus its 7 header bytes must fit in the
                                            // 2048-byte buffer, so len above 2041 is skipped
                                            // without reading its body.
                                            if (len > bytebuffer.Length - 7)
                                            {
                                                continue;
                                            }

                                            // Only frames longer than 1024 bytes are treated as
                                            // card data with a photo; shorter ones are read into a
                                            // scratch buffer and dropped.
                                            if (len > 1024)
                                            {
                                                int has1 = len;
                                                int hasb = 0;
                                                // Serial reads may return fewer bytes than asked, so
                                                // this keeps reading until the whole body has
                                                // arrived after the 7-byte header.
                                                while (has1 > 0)
                                                {
                                                    readlength = serialPort2.Read(bytebuffer, 7 + hasb, has1);
                                                    hasb += readlength;
                                                    has1 -= readlength;
                                                    if (has1 <= 0)
                                                        break;
                                                }
                                                // GPIO 88 drives the beeper; its active level
                                                // depends on gl_readerport, so Clear and Set swap
                                                // roles between the two port settings. The reverse
                                                // call below turns it off again.
                                                if(Globals.gl_ReadCardBeep == 1)
                                                {
                                                    if (Globals.gl_readerport == 1)
                                                    {
                                                        InteroptDll.CommonUtils.ClearGpio(88);
                                                    }
                                                    else
                                                    {
                                                        InteroptDll.CommonUtils.SetGpio(88);
                                                    }
                                                  
                                                }
                                                // Any earlier bitmap is removed first, so a leftover
                                                // file from a previous card is not shown if decoding
                                                // fails.
                                                if (System.IO.File.Exists(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase) + "\\decodepic.bmp"))
                                                {
                                                    System.IO.File.Delete(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase) + "\\decodepic.bmp");
                                                }
                                              
                                                // The decoder gets the whole frame including the 7
                                                // header bytes, so the count passed is len + 7.
                                                if (IDCardProc.IDCardReader.ExtrcaToPic(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase) + "\\decodepic.bmp", ref idcardinfo, bytebuffer, len + 7) == true)
                                                {
                                                    // idcardlen[0] and idcardbuff keep the complete raw
                                                    // frame, header included, and are only updated when
                                                    // decoding succeeds.
                                                    idcardlen[0] = (ushort)(len + 7);
                                                   
                                                        for (readlength = 0; readlength < len + 7; readlength++)
                                                             idcardbuff[readlength] = bytebuffer[readlength];
                                                
                                                    mydelegate mydel = new mydelegate(set2cardtext);
                                                    // BeginInvoke moves the form update to the UI thread
                                                    // and does not wait, so this loop goes on reading
                                                    // while the form refreshes.
                                                    this.BeginInvoke(mydel);
                                                }
                                                if (Globals.gl_ReadCardBeep == 1)
                                                {
                                                    if (Globals.gl_readerport == 1)
                                                    {
                                                        InteroptDll.CommonUtils.SetGpio(88);
                                                    }
                                                    else
                                                    {
                                                        InteroptDll.CommonUtils.ClearGpio(88);
                                                    }
                                                   
                                                    
                                                }
                                            }
                                            else
                                            {
                                                serialPort2.Read(bytebuffer1, 0, len);
                                                continue;
                                            }
                                            
                                        }
                                        catch (Exception e3)
                                        {
                                            // Errors while handling one frame are shown to the
                                            // user, and the loop keeps running.
                                            MessageBox.Show(e3.ToString());
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception e1)
            {

            }
        }

       

    }
}
