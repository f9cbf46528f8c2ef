/*
 * Relays ID card data between two serial links. serialproc_net watches serialPort2 and treats
 * frames whose body is longer than 1024 bytes as card reads. It decodes each one into
 * decodepic.bmp and idcardinfo, keeps the raw frame in idcardbuff with its size in idcardlen[0],
 * and posts set2cardtext to the UI thread. serialproc answers a host on serialPort1 with
 * reader-style status replies and returns that stored frame once, setting serialreader to mark it
 * delivered. Each loop runs until its flag (openthread or openthread_net) is cleared or a read
 * throws.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using IDCardProc;
using IxteLix.CommonUtils;
using Microsoft.WindowsCE.Forms;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace selrilio
{
    public partial class CardIIRead : Form
    {
        /// <summary>
        /// Incoming link from the card source; serialproc_net reads the frames that fill idcardbuff
        /// from this port.
        /// </summary>
        private System.IO.Ports.SerialPort serialPort2;

        /// <summary>
        /// Host link: the terminal answers a PC on serialPort1 as an ID card reader does. Frames
        /// are AA AA AA 96 69, a two-byte big-endian length, then command, parameter and an XOR
        /// check byte. 20 01 (find card) and 20 02 (select card) succeed while a card read here has
        /// not yet been sent; 30 01 (read) answers with the card frame idcardbuff and marks it
        /// sent (serialreader). Anything else, or no card, gets the reader's failure status.
        /// Runs until openthread is cleared or the port closes.
        /// </summary>
        private void serialproc()
        {
            // One request at most: 7 header and length bytes plus a body of up to 2041 bytes.
            byte[] bytebuffer = new byte[2048];
            try
            {
                while (openthread)
                {
                    int pos = 0;
                    byte[] header = { 0xAA, 0xAA, 0xAA, 0x96, 0x69 };
                    // Hunts for the header one byte at a time. A wrong byte that is itself 0xAA
                    // counts as a possible first header byte, so AA AA AA AA 96 69 still matches.
                    while (pos < 5)
                    {
                        serialPort1.Read(bytebuffer, pos, 1);
                        if (bytebuffer[pos] == header[pos])
                            pos++;
                        else
                            pos = (bytebuffer[pos] == 0xAA) ? 1 : 0;
                    }
                    // Read can return fewer bytes than asked, so the loop repeats until both
                    // length bytes are in.
                    for (pos = 5; pos < 7; )
                        pos += serialPort1.Read(bytebuffer, pos, 7 - pos);
                    // Big-endian length covering command, parameter, any data and the check byte;
                    // for example 00 03 gives 3.
                    int len = (bytebuffer[5] << 8) | bytebuffer[6];
                    // A length under 3 cannot hold command, parameter and check. A body over 2041
                    // bytes would overflow the buffer. The body bytes of a skipped frame are not
                    // consumed; the header hunt passes over them.
                    if (len < 3 || len > bytebuffer.Length - 7)
                        continue;
                    for (pos = 7; pos < 7 + len; )
                        pos += serialPort1.Read(bytebuffer, pos, 7 + len - pos);
                    // A card counts as present only if a frame has been stored and has not yet
                    // been sent to the host.
                    bool hascard = idcardlen[0] > 0 && serialreader == 0;
                    byte cmd = bytebuffer[7], para = bytebuffer[8];
                    if (cmd == 0x30 && para == 0x01 && hascard)
                    {
                        // The stored frame is sent exactly as it came from serialPort2, header and
                        // check included.
                        serialPort1.Write(idcardbuff, 0, idcardlen[0]);
                        serialreader = 1;
                        continue;
                    }
                    // The status byte follows two zero bytes. The codes are 0x9F for card found,
                    // 0x90 for selected, 0x80 or 0x81 when there is no card, 0x41 for a read with
                    // no card, and 0x21 for an unknown command.
                    byte sw3;
                    if (cmd == 0x20 && para == 0x01)
                        sw3 = (byte)(hascard ? 0x9F : 0x80);
                    else if (cmd == 0x20 && para == 0x02)
                        sw3 = (byte)(hascard ? 0x90 : 0x81);
                    else if (cmd == 0x30)
                        sw3 = 0x41;
                    else
                        sw3 = 0x21;
                    // Found: 4 zero bytes follow the status; selected: 8.
                    int extra = (sw3 == 0x9F) ? 4 : ((sw3 == 0x90) ? 8 : 0);
                    // The reply holds 5 header bytes, two length bytes, two zero status bytes, the
                    // status byte, zero padding and an XOR byte. For 20 01 with a card, extra is
                    // 4, so the reply is 15 bytes with length 8.
                    byte[] answer = new byte[11 + extra];
                    answer[0] = 0xAA;
                    answer[1] = 0xAA;
                    answer[2] = 0xAA;
                    answer[3] = 0x96;
                    answer[4] = 0x69;
                    // answer[5] stays zero, so the length is 4 + extra: three status bytes, any
                    // padding and the check byte.
                    answer[6] = (byte)(4 + extra);
                    answer[9] = sw3;
                    // The last byte starts at zero and collects the XOR of every byte from the
                    // length field through the padding, leaving out the header.
                    for (int i = 5; i < answer.Length - 1; i++)
                        answer[answer.Length - 1] ^= answer[i];
                    serialPort1.Write(answer, 0, answer.Length);
                }
            }
            catch (Exception e1)
            {

            }
        }

        /// <summary>
        /// Reads card frames from serialPort2. Bodies over 1024 bytes are treated as full card
        /// reads: they are decoded, stored for serialproc and shown on the form. Shorter frames are
        /// thrown away.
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
                    // Each header byte is read and checked in turn. Any mismatch drops back to
                    // waiting for the first 0xAA, with no partial resync.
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
                                        // Gets both length bytes. A second read runs only when the
                                        // first one returned a single byte.
                                        readlength = serialPort2.Read(bytebuffer, 5, 2);
                                        if (readlength == 1) readlength += serialPort2.Read(bytebuffer, 6, 1);
                                        try
                                        {
                                            // Length is big-endian. For example, 05 1A gives 1306,
                                            // which is a full frame of 1313 bytes.
                                            len = (ushort)(bytebuffer[5] << 8);
                                            len |= (bytebuffer[6] );

                                            if (len > bytebuffer.Length - 7)
                                            {
                                                continue;
                                            }

                                            // Only bodies longer than 1024 bytes are treated as
                                            // card data; shorter ones take the else branch and are
                                            // skipped.
                                            if (len > 1024)
                                            {
                                                int toread = len;
                                                int haveread = 0;
                                                // Repeats Read until the whole body is in, since one
                                                // Read can return only part of it.
                                                while (toread > 0)
                                                {
                                                    readlength = serialPort2.Read(bytebuffer, 7 + haveread, toread);
                                                    haveread += readlength;
                                                    toread -= readlength;
                                                    if (toread <= 0)
                                                        break;
                                                }
                                                // Drives GPIO 88 for the beep when gl_ReadCardBeep
                                                // is 1. The level used for on depends on
                                                // gl_readerport: port 1 clears the pin here and sets
                                                // it afterwards, and any other port does the
                                                // reverse.
                                                if(Globals.gl_ReadCardBeep == 1)
                                                {
                                                    if (Globals.gl_readerport == 1)
                                                    {
                                                        CommonUtils.ClearGpio(88);
                                                    }
                                                    else
                                                    {
                                                        CommonUtils.SetGpio(88);
                                                    }
                                                  
                                                }
                                                // Removes the previous picture beside the executable
                                                // before ExtractToPic writes the new one.
                                                if (System.IO.File.Exists(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\decodepic.bmp"))
                                                {
                                                    System.IO.File.Delete(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\decodepic.bmp");
                                                }
                                              
                                                // Passes the whole frame, 7 header bytes plus the
                                                // body, to be decoded into idcardinfo and the
                                                // bitmap.
                                                if (IDCardProc.IDCardReader.ExtractToPic(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\decodepic.bmp", ref idcardinfo, bytebuffer, len + 7) == true)
                                                {
                                                    // The frame is kept only when decoding succeeds.
                                                    // idcardlen[0] is what serialproc checks to see that
                                                    // a card is present.
                                                    idcardlen[0] = (ushort)(len + 7);
                                                   
                                                        for (readlength = 0; readlength < len + 7; readlength++)
                                                             idcardbuff[readlength] = bytebuffer[readlength];
                                                
                                                    mydelegate mydel = new mydelegate(set2cardtext);
                                                    // set2cardtext runs on the UI thread through
                                                    // BeginInvoke, and this loop does not wait for it.
                                                    this.BeginInvoke(mydel);
                                                }
                                                if (Globals.gl_ReadCardBeep == 1)
                                                {
                                                    if (Globals.gl_readerport == 1)
                                                    {
                                                        CommonUtils.SetGpio(88);
                                                    }
                                                    else
                                                    {
                                                        CommonUtils.ClearGpio(88);
                                                    }
                                                   
                                                    
                                                }
                                            }
                                            else
                                            {
                                                // Discards a short frame body into a scratch buffer
                                                // with a single Read.
                                                serialPort2.Read(bytebuffer1, 0, len);
                                                continue;
                                            }
                                            
                                        }
                                        catch (Exception e3)
                                        {
                                            // A failure while handling one frame is shown to the
                                            // user, and the loop then goes on to the next header.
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
