/*
 * Static wrapper over the SLABHIDTOUART native calls, plus decoders that turn hex answer-card data
 * into text shaped like JSON, using single quotes. Every device method passes the one shared
 * HidDevice handle. HID_GetDeviceNo opens that handle, and HID_Send, HID_GetResultString,
 * HID_CheckState and HID_Close then act on whatever it holds. Hex text like that returned by
 * HID_GetResultString can be decoded by HID_GetTransString, which takes its records from
 * TransData, or by HID_GetTransString_V. HID_GetTransString_V reads fixed 30-character records,
 * checks each with CheckSum and decodes the answer with GetAns.
 */
using System;
using System.Reflection;
using System.Text;
using Seldalio.Common.Tool;
using System.Collections.Generic;
using Seldalio.Campus.Protocol.Com.Obrino;


namespace Seldalio.Campus.Protocol.Hid
{
    public class GarrerioAPI
    {
        #region 参数
        private const int HID_UART_SUCCESS = 0x00;
        /// <summary>
        /// Option codes for the native string getters. Only the serial option (4) is used: by name
        /// in HID_GetDeviceNo and as a literal in HID_CheckState.
        /// </summary>
        private const uint HID_UART_GET_VID_STR = 0x01;
        private const uint HID_UART_GET_PID_STR = 0x02;
        private const uint HID_UART_GET_PATH_STR = 0x03;
        private const uint HID_UART_GET_SERIAL_STR = 0x04;
        private const uint HID_UART_GET_MANUFACTURER_STR = 0x05;
        private const uint HID_UART_GET_PRODUCT_STR = 0x06;
        /// <summary>
        /// HID_GetResultString treats a read that returns this code like a success, so bytes
        /// received before the timeout are still returned.
        /// </summary>
        private const uint HID_UART_READ_TIMED_OUT = 0x12;
        /// <summary>
        /// VID and PID together filter both device counting and opening, so only matching devices
        /// are ever seen.
        /// </summary>
        private const ushort VID = 0x10C4;
        private const ushort PID = 0xEA80;
        /// <summary>
        /// One process-wide handle shared by all the device methods; HID_GetDeviceNo closes and
        /// replaces it.
        /// </summary>
        static public IntPtr HidDevice = new IntPtr();
        /// <summary>
        /// Holds the serial of the last device opened; it keeps its old value when HID_GetDeviceNo
        /// finds nothing.
        /// </summary>
        static public string DeviceSerial = "";
        #endregion

        #region 函数
        /// <summary>
        /// 获取设备号，打开设备
        /// </summary>
        /// <returns></returns>
        public static  string HID_GetDeviceNo()
        {
            uint Num = 0;
            StringBuilder str1 = new StringBuilder();
            // Gives the native call a 260-character buffer to fill with the serial string.
            str1.Length = 260;
            str1.Capacity=260;
            // Closes the held handle before counting devices, so each call starts from a closed
            // device; the result of the close is not checked.
            SLABHIDTOUART.HidUart_Close(HidDevice);
            if (SLABHIDTOUART.HidUart_GetNumDevices(ref Num, VID, PID) == 0)
            {
                for (uint devi = 0; devi < Num; devi++)
                {
                    // The first index whose serial string reads successfully is opened and
                    // returned; devices whose read fails are skipped.
                    if (SLABHIDTOUART.HidUart_GetString(devi, VID, PID, str1, HID_UART_GET_SERIAL_STR) == 0)
                    {
                        SLABHIDTOUART.HidUart_Open(ref HidDevice, devi, VID, PID);
                        DeviceSerial = str1.ToString();
                        return DeviceSerial;
                    }
                }
            }
            // Reached when the count call fails, no device matches, or no serial can be read.
            return "";

        }

        public static bool HID_CheckState() 
        {
            bool rreason=false;
            //检查设备是否启动
            StringBuilder str1 = new StringBuilder();
            str1.Length = 260;
            str1.Capacity = 260;

            // Reading the serial string (option 4) through the handle succeeds only on an open
            // device, so success is taken as the device being open.
            if (SLABHIDTOUART.HidUart_GetOpenedString(HidDevice, str1, 4) == 0) //查看设备是否已经打开
            {
                rreason = true;
            }
            return rreason;
        }

        /// <summary>
        /// 关闭设备
        /// </summary>
        /// <returns></returns>
        public static bool HID_Close()
        {
            int m_retResult = -1;
            m_retResult = SLABHIDTOUART.HidUart_Close(HidDevice);
            // Any result code other than success counts as failure.
            if (m_retResult != HID_UART_SUCCESS)
            {
                return false;
            }
            return true;
        }


        public static string HID_GetResultString()
        {
            int m_retResult = 0;
            uint s_numBytesRead = 0;
            byte[] s_transBuffer = new byte[1000];
            string reString = "";
            m_retResult = SLABHIDTOUART.HidUart_Read(HidDevice, s_transBuffer, 1000, ref s_numBytesRead);
            // Zero bytes, or any code other than success or timeout, gives "".
            if (m_retResult == HID_UART_SUCCESS || m_retResult == HID_UART_READ_TIMED_OUT)
            {
                if (s_numBytesRead > 0)
                {
                    reString = Str.byteToHexStr(s_transBuffer, (int)s_numBytesRead);
                    return reString;
                }
            }

            return "";

        }

        /// <summary>
        /// 解析出考生卡号和和对应的答案
        /// </summary>
        public static string HID_GetTransString(string reString)
        {
            string cardNo = "";
            string upTime = "";
            string q1 = "";
            string q2 = "";
            string q3 = "";
            string q4 = "";
            string q5 = "";
            string q6 = "";
            string q7 = "";
            string q8 = "";
            string q9 = "";
            string q10 = "";
            string js = "";
            int i = 0;

            js = "[";
            while (reString != "")
            {
                i++;
                // Caps the loop at 20 passes, however Trans changes reString.
                if (i > 20)
                {
                    break;
                }
                try
                {
                    StuLsData stus = TransData.Trans(ref reString);
                    if (stus == null)
                    {
                        // A null result still counts toward the 20 passes.
                        continue;
                    }
                    List<StuData> stuDatas = stus.StuDatas;
                    for (int si = 0; si < stuDatas.Count; si++)
                    {
                        StuData sd = stuDatas[si];
                        cardNo = sd.CardCode;
                        DateTime settime = DateTime.Now;
                        upTime = settime.ToString("yyyy-MM-dd HH:mm:ss:fff");
                        System.Threading.Thread.Sleep(10);
                        List<Data> datas = sd.Datas;
                        // Each StuData needs at least 10 Datas; fewer throws an index exception,
                        // which the catch below rethrows.
                        q1 = datas[0].Ans;
                        q2 = datas[1].Ans;
                        q3 = datas[2].Ans;
                        q4 = datas[3].Ans;
                        q5 = datas[4].Ans;
                        q6 = datas[5].Ans;
                        q7 = datas[6].Ans;
                        q8 = datas[7].Ans;
                        q9 = datas[8].Ans;
                        q10 = datas[9].Ans;

                        // Every object ends with a comma; the last one is trimmed after the loop.
                        js = js + "{'cardId':'" + cardNo + "','uptime':'" + upTime + "','q1':'" + q1 + "','q2':'" + q2 + "','q3':'" + q3 + "','q4':'" + q4 + "','q5':'" + q5 + "','q6':'" + q6 + "','q7':'" + q7 + "','q8':'" + q8 + "','q9':'" + q9 + "','q10':'" + q10 + "'},";
                    }

                }
                catch (Exception e)
                {
                    i = 20;
                    throw e;
                }

            }
            // With no records, "[" becomes "" and then "]", of length 1, so "" is returned; with
            // one record the result is "[{...}]".
            js = js.Substring(0, js.Length - 1);
            js = js + "]";

            if (js.Length > 4)
            {
                return js;
            }

            return "";

        }

        /// <summary>
        /// 解析出考生卡号和和对应的答案
        /// </summary>
        public static string HID_GetTransString_V(string reString)
        {
            string cardNo = "";
            string upTime = "";
            string ver = "";
            string js = "";
            string tmpReString = "";
            string Answer = "";
            string checkCode = "";
            string sCheckSum = "";

            // Record layout: chars 10-19 card number, 20-21 answer byte, 22-23 version, 28-29
            // checksum of the 14 bytes in chars 0-27. A tail shorter than 30 chars is dropped.
            while (reString.Length >= 30)
            {
                tmpReString = reString.Substring(0, 30);
                sCheckSum = tmpReString.Substring(0, 28);
                cardNo = tmpReString.Substring(10, 10); //证件号（身份证）
                Answer = tmpReString.Substring(20, 2); //学生答案
                ver = tmpReString.Substring(22, 2);
                checkCode = tmpReString.Substring(28, 2); //累加和校验

                upTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff");
                Answer = GetAns(Answer);
                byte[] tmpsd = Str.hexStrToByte(sCheckSum);
                sCheckSum = CheckSum(tmpsd);

                // A failed check still emits the record, but with msg 数据校验异常 instead of 成功.
                if (sCheckSum == checkCode)
                {
                    js = js + "{'cardId':'" + cardNo + "','uptime':'" + upTime + "','answer':'" + Answer + "','ver':'" + ver + "','msg':'成功'},";
                }
                else
                {
                    js = js + "{'cardId':'" + cardNo + "','uptime':'" + upTime + "','answer':'" + Answer + "','ver':'" + ver + "','msg':'数据校验异常'},";
                }

                reString = reString.Substring(30);
            }

            // The entries each end with a comma and have no brackets; input shorter than 30 chars
            // gives "".
            return js;
        }

        /// <summary>
        /// 获取程序集版本号
        /// </summary>
        /// <returns></returns>
        public static string HID_GetProVersion()
        {
            string version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            return version;
        }

        /// <summary>
        /// 发送指令
        /// </summary>
        /// <param name="sHex"></param>
        /// <returns></returns>
        public static int HID_Send(string sHex)
        {
            int m_retResult = 0;
            uint s_numBytesWritten = 0;
            byte[] s_sendBuffer = Str.hexStrToByte(sHex);
            m_retResult = SLABHIDTOUART.HidUart_Write(HidDevice, s_sendBuffer, (uint)s_sendBuffer.Length, ref s_numBytesWritten);
            // Returns the raw native status, where 0 means success; the count of bytes written is
            // discarded.
            return m_retResult;
        }

        /// <summary>
        /// 累加和取补校验
        /// </summary>
        /// <param name="memorySpage"></param>
        /// <returns></returns>
        public static string CheckSum(byte[] memorySpage)
        {
            // The sum stays below 65535. All 16 bits are inverted before adding 1, which gives the
            // two's complement: 0x35 becomes 0xFFCA, plus 1 gives 0xFFCB. The low byte, CB, is
            // returned as two hex characters.
            int sun = 0;
            for (int i = 0; i < memorySpage.Length; i++)
            {
                // The modulo keeps the sum within 16 bits.
                sun = (sun + memorySpage[i]) % 65535;
            }

            string n1Str = Convert.ToString(sun, 2).PadLeft(16, '0');

            // Swaps 1 and 0 through the temporary marker T, inverting every bit of the
            // 16-character string.
            n1Str = n1Str.Replace("1", "T");
            n1Str = n1Str.Replace("0", "1");
            n1Str = n1Str.Replace("T", "0");

            sun = Convert.ToInt32(n1Str, 2);
            sun = sun + 1;
            // On a little-endian platform the first byte is the low byte, so a sum of 0 becomes
            // 0xFFFF + 1 = 0x10000 and gives "00".
            memorySpage = BitConverter.GetBytes(sun);
            string str = Str.byteToHexStr(memorySpage, (int)memorySpage.Length);

            return str.Substring(0, 2);
        }


        /// <summary>
        /// 比较出答案
        /// </summary>
        /// <param name="Ans"></param>
        /// <returns></returns>
        internal static string GetAns(string Ans)
        {
            string ankeys = "";
            // Parses the two hex chars into one byte and pads it to 8 bits, so index 7 is the
            // lowest bit.
            int num = Convert.ToInt32(Ans, 16);
            string tmpstr = Convert.ToString(num, 2);
            tmpstr = tmpstr.PadLeft(8, '0');
            // Bits 0-5 map to A-F, bit 6 to × and bit 7 to √: "05" gives "AC" and "C1" gives
            // "A×√".
            if (tmpstr.Substring(7, 1) == "1")
                ankeys += "A";

            if (tmpstr.Substring(6, 1) == "1")
                ankeys += "B";

            if (tmpstr.Substring(5, 1) == "1")
                ankeys += "C";

            if (tmpstr.Substring(4, 1) == "1")
                ankeys += "D";

            if (tmpstr.Substring(3, 1) == "1")
                ankeys += "E";

            if (tmpstr.Substring(2, 1) == "1")
                ankeys += "F";
            if (tmpstr.Substring(1, 1) == "1")
                ankeys += "×";

            if (tmpstr.Substring(0, 1) == "1")
                ankeys += "√";
            return ankeys;
        }

        #endregion
    }
}
