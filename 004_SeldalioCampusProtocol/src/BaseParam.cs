/*
 * Maps the two-character function numbers in a UDP packet head to body class names in both
 * directions, and hands out rolling four-digit sequence numbers. List maps outgoing numbers to
 * short class names in the Body namespace. List_re maps incoming numbers to reply classes in the
 * Re namespace. Cons fills both tables on first use, and FNo and ClassName call it before every
 * lookup. Package uses FNo when it builds a packet and ClassName when it parses one.
 */
using System;
using System.Collections.Generic;

namespace Seldalio.Campus.Protocol
{
    public static class BaseParam
    {
        private static Dictionary<string, string> List;
        private static Dictionary<string, string> List_re;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static void Cons()
        {
            // Built lazily, one thread at a time, so no caller sees a table still being filled.
            if (List == null)
            {
                List = new Dictionary<string, string>();
                List.Add("10", "BAuthentic");
                List.Add("08", "BStudentAttend");
                List.Add("82", "BDeviceStatus");
                List.Add("F1", "BCardDown");
                List.Add("F2", "BCardChange");
                List.Add("F3", "BCardDel");
                List.Add("F4", "BCardDelAll");
                List.Add("F5", "BClassDel");
                List.Add("F6", "BClassChange");
                List.Add("FD", "BFileDown");
            }


            if (List_re == null)
            {
                List_re = new Dictionary<string, string>();
                List_re.Add("10", "BAuthentic");
                List_re.Add("08", "BStudentAttend");
                List_re.Add("82", "RDeviceStatus");
                List_re.Add("05", "BHeart");
                List_re.Add("04", "BStudentSign");
                // Every number from F1 to FD maps to the same RResult reply, so for these replies
                // the incoming number alone does not tell which command was answered.
                List_re.Add("F1", "RResult");
                List_re.Add("F2", "RResult");
                List_re.Add("F3", "RResult");
                List_re.Add("F4", "RResult");
                List_re.Add("F5", "RResult");
                List_re.Add("F6", "RResult");
                List_re.Add("FD", "RResult");



            }
          
        }

        public static string FNo(string ClassName)
        {
            Cons();
            string result = "";
            // The full type name is cut down to its short form so it can match a stored value. For
            // example, the BClassDel type name in the Body namespace yields "F5". A name with no
            // match, including any type outside the Body namespace, returns "".
            ClassName = ClassName.Replace("Seldalio.Campus.Protocol.UDP.Dalmezo.Body.", "");
            foreach (string key in List.Keys)
            {
                if (List[key].Equals(ClassName))
                {
                    result = key;
                    break;
                }
            }
            return result;
        }

        public static string ClassName(string value)
        {
            Cons();
            string result = "";
            // For an unknown key, TryGetValue leaves result null, so the returned text is only the
            // namespace prefix and names no class.
            List_re.TryGetValue(value, out result);

            return "Seldalio.Campus.Protocol.UDP.Dalmezo.Re." + result;
        }

        private static int _G_Fno = 0;

        /// <summary>
        /// 取通信序列号
        /// </summary>
        public static string G_Fno
        {
            get
            {
                // The counter is checked before it is incremented. After "9999" the next call
                // returns "0000", because the five-digit 10000 is cut to its last four digits. The
                // call after that resets the counter and returns "0001".
                if (_G_Fno > 9999)
                {
                    _G_Fno = 0;
                }
                string s = "0000";
                s = s + (++_G_Fno).ToString();
                return s.Substring(s.Length - 4, 4);
            }
        }
    }
}
