/*
 * Turns a head and a body into the wire string, and a received string back into a head and a body
 * object. To build, LsString clears ls and takes the function number from the body's type through
 * BaseParam.FNo if it is unset. ConsLs then gathers the body's private Property fields, and
 * GetPropertyString pads each one and adds function number, sequence number and a four-digit
 * length. To parse, ConBody reads the length, splits off any trailing text and reads the head. It
 * then creates the reply class named by BaseParam.ClassName and fills its fields in order. All
 * widths and lengths count bytes of Encoding.Default.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Seldalio.Campus.Protocol.UDP.Dalmezo.Body;
using System.Reflection;

namespace Seldalio.Campus.Protocol.UDP.Dalmezo
{
    //包结构
    public class Package
    {
        //包头部分
        public UHead Head;

        //包体部分
        public Seldalio.Campus.Protocol.UDP.Dalmezo.Body.IBase Body;

        /// <summary>
        /// Flat list of body fields in the order they are written; ConsLs appends to it, and LsString
        /// empties it first.
        /// </summary>
        protected List<Property> ls;

        //初始化包头部分
        public Package()
        {
            ls = new List<Property>();

            Head = new UHead();
            // Each new Package takes the next sequence number, even one made only to parse;
            // ConBody later overwrites it with the received value.
            Head.Seq_no.Value = BaseParam.G_Fno;
        }

        /// <summary>
        /// 将数据包内容转换为一串字符
        /// </summary>
        /// <returns>所有有效数据串连成的字符串</returns>
        public string LsString()
        {
            // Without the clear, a second call would append the body fields again and write them
            // twice.
            ls.Clear();
            if (this.Body != null)
            {
                // A function number set by the caller is kept. Reply classes in the Re namespace
                // are not in the outgoing table, so FNo gives "" for them.
                if (String.IsNullOrEmpty(Head.Func_no.Value))
                {
                    Head.Func_no.Value = BaseParam.FNo(this.Body.GetType().ToString());
                }
                ConsLs(this.Body);
            } 
            // With a null body, the result still holds length, function number and sequence
            // number.
            return GetPropertyString();
        }

        /// <summary>
        /// 通过反射获取当前数据包类的所有属性
        /// </summary>
        /// <returns>属性列表</returns>
        public List<Property> GetPropertyInfoArray()
        {
            List<Property> Plist = new List<Property>();
            try
            {
                // Any exception below is swallowed, so the caller gets whatever was collected so
                // far, possibly unsorted.
                Type type = this.GetType();
                //一级循环 得到body 类
                foreach (System.Reflection.FieldInfo f in type.GetFields())
                {
                    // Type.GetType with a bare full name finds only types in this assembly or the
                    // core library. Body is declared as the IBase interface, so its declared type
                    // is inspected, not the runtime body class.
                    Type currType = Type.GetType(f.FieldType.FullName.ToString());
                    System.Reflection.FieldInfo[] f1 = currType.GetFields();
                    object obj = f.GetValue(this);

                    //二级循环 body类的所有属性
                    for (int i = 0; i < f1.Length; i++)
                    {
                        // Reads each field from the package's own head or body.
                        Property p = (Property)f1[i].GetValue(obj);
                        Plist.Add(p);
                    }
                }
                Plist.Sort();
            }
            catch (Exception)
            {
            }
            return Plist;
        }

        /// <summary>
        /// 返回数据包的字符串
        /// </summary>
        /// <returns>数据包字符串</returns>
        public string GetPropertyString()
        {
            string result = "";
            string value;
            int maxlen;
            eType type;

            string s = "";
            int len1, len2, len3;
            List<String[]> ltmp = new List<string[]>();

            for (int i = 0; i < ls.Count; i++)
            {
                Property p = ls[i];

                value = p.Value;
                maxlen = p.Len;
                type = p.Type;

                len1 = 0;
                len2 = 0; len3 = 0;
                // A null Value writes nothing at all, not even padding, so every later field
                // shifts left.
                if (value != null)
                {
                    switch (type)
                    {
                        // The value is padded with spaces and cut so its byte count equals the
                        // width. For example, with width 31, a value of 3 characters taking 6
                        // bytes gives len3 = 3. It is cut to 28 characters, which is 6 + 25 = 31
                        // bytes. A longer value is truncated.
                        case eType.String:
                            s = value + "                                   ";
                            len2 = value.Length;
                            len1 = System.Text.Encoding.Default.GetByteCount(value);
                            len3 = len1 - len2;
                            if (len3 > 0)
                            {
                                maxlen = maxlen - len3;
                            }
                            result += s.Substring(0, maxlen);
                            break;
                        // The value is left-padded with zeros and only the rightmost digits are
                        // kept: "5" at width 2 gives "05", and "123" gives "23".
                        case eType.Integer:
                            s = "0000000000000000000000000000000000000000000" + value;
                            result += s.Substring(s.Length - maxlen, maxlen);
                            break;
                        // The value is parsed under the current culture and always written as 14
                        // characters whatever Len says. Unparsable text throws FormatException.
                        case eType.Datetime:
                            s = DateTime.Parse(value).ToString("yyyyMMddHHmmss");
                            result += s;
                            break;
                        // Each comma item is padded to the width and written in place, one after
                        // another.
                        case eType.LString:
                            foreach (string sp in value.Split(','))
                            {
                                s = sp.ToString() + "                                   ";
                                len2 = sp.Length;
                                len1 = System.Text.Encoding.Default.GetByteCount(sp);
                                len3 = len1 - len2;
                                int itemLen = maxlen;
                                if (len3 > 0)
                                {
                                    itemLen = maxlen - len3;
                                }
                                result += s.Substring(0, itemLen);
                            }
                            break;

                        //针对长度多值的字符串，先保存中间数组
                        case eType.Gather_S:
                            string[] stmp = new string[value.Split(',').Length];
                            int j = 0;
                            foreach (string str in value.Split(','))
                            {
                                s = str.ToString() + "                                                                          ";
                                len2 = str.Length;
                                len1 = System.Text.Encoding.Default.GetByteCount(str);
                                len3 = len1 - len2;
                                int itemLen = maxlen;
                                if (len3 > 0)
                                {
                                    itemLen = maxlen - len3;
                                }
                                stmp[j] = s.Substring(0, itemLen);
                                j++;
                            }
                            ltmp.Add(stmp);
                            break;
                        //针对长度多值的整型，先保存中间数组
                        case eType.Gather_I:
                            string[] itmp = new string[value.Split(',').Length];
                            int k = 0;
                            foreach (string str in value.Split(','))
                            {
                                s = "0000000000000000000000000000000000000000000" + str;
                                itmp[k] = s.Substring(s.Length - maxlen, maxlen);
                                k++;
                            }
                            ltmp.Add(itmp);
                            break;
                    }
                }
            }

            //对数组进行拼包
            int arraycount = ltmp.Count;
            string stmp1 = "";
            //每行数据排列
            if(arraycount>0)
                for (int j = 0; j < ltmp[0].Length; j++)
                { 
                    //拼接内容
                    for (int i = 0; i < arraycount; i++)
                    {
                        string[] tmpstr = ltmp[i];
                        stmp1 += tmpstr[j];
                    }
                }
            result += stmp1;
           
            // The finished layout is length, function number, sequence number, then the body.
            result = this.Head.Seq_no.Value + result;
            result = Head.Func_no.Value + result;

            //包长度
            int clen = System.Text.Encoding.Default.GetByteCount(result) + 4;
            string len = "0000" + clen;
            len = len.Substring(len.Length - 4, 4);
            result = len + result;

            return result;
        }

        /// <summary>
        /// 循环读取对象属性存入Property List
        /// </summary>
        /// <param name="body">对象</param>
        public void ConsLs(object body)
        {
            if (body != null)
            {
                Type type = body.GetType();
                // Only non-public instance fields are read, and each must be a Property or the
                // cast throws. The order that reflection returns them in sets the order they are
                // written.
                System.Reflection.FieldInfo[] f1 = type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
                object obj = (object)body;

                //二级循环 body类的所有属性
                for (int i = 0; i < f1.Length; i++)
                {
                    Property p = (Property)f1[i].GetValue(obj);
                    ls.Add(p);
                }
            }
        }

        /// <summary>
        /// 将包体对象中填入值，并返回是否成功，若成功则返回截断后的包体字符串
        /// </summary>
        /// <param name="receivemsg">接收到的包体字符串</param>
        /// <param name="leftmsg">除包体结尾后的剩余包体串</param>
        /// <returns>是否按规则截取</returns>
        public bool ConBody(string receivemsg, out string leftmsg)
        {
            int iStart = 0;
            leftmsg = "";

           // 1、根据到数据包长度截取有效数据放入 Head.Length
            Head.Length.Value = receivemsg.Substring(iStart, Head.Length.Len).Trim();
            iStart = iStart + Head.Length.Len;
            
            // Non-digit text in the length field makes int.Parse throw.
            int iDataSize = int.Parse(Head.Length.Value);
            // The length and the field widths count bytes of the default code page, not characters.
            byte[] msgBytes = System.Text.Encoding.Default.GetBytes(receivemsg);
            int iMsgSize = msgBytes.Length;
            // A packet that has not fully arrived returns false with leftmsg empty, so nothing is
            // consumed.
            if (iDataSize > iMsgSize)
                return false;
            // Bytes past the declared length go to leftmsg. For example, length "0036" with 50
            // bytes received leaves 14 bytes.
            leftmsg = System.Text.Encoding.Default.GetString(msgBytes, iDataSize, iMsgSize - iDataSize);
            receivemsg = System.Text.Encoding.Default.GetString(msgBytes, 0, iDataSize);
            Array.Resize(ref msgBytes, iDataSize);


            //2、将功能号放入Head.Func_no.Value
            Head.Func_no.Value = receivemsg.Substring(iStart, Head.Func_no.Len).Trim();
            iStart = iStart + Head.Func_no.Len;

            //3、将序列放入Head.Seq.Value
            Head.Seq_no.Value = receivemsg.Substring(iStart, Head.Seq_no.Len).Trim();
            iStart = iStart + Head.Seq_no.Len;

            //4、建立对象
            string className = BaseParam.ClassName(Head.Fno);
       
            System.Reflection.Assembly asm = System.Reflection.Assembly.Load("Seldalio.Campus.Protocol");
            Type type = asm.GetType(className);
            // An unknown function number returns false, but the head has already been filled.
            if (type == null) 
                return false;
            object obj = Activator.CreateInstance(type);

            //5、遍历属性列表将例如：返回结果（数组）数据加入属性类型中,校验数据完整性
            System.Reflection.FieldInfo[] fieldInfo = type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
            for (int i = 0; i < fieldInfo.Length; i++)
            {
                // Fields are filled in reflection order, each taking exactly its width in bytes
                // from the end of the head onward. Values are not trimmed, so padding spaces stay.
                Property p = (Property)fieldInfo[i].GetValue(obj);
                // A body shorter than the declared widths throws.
                p.Value = System.Text.Encoding.Default.GetString(msgBytes, iStart, p.Len);
                iStart = iStart + p.Len;
                fieldInfo[i].SetValue(obj, p);
            }

            //6、将数据加入body中
            if (fieldInfo.Length == 0)

                this.Body = null;
            else
                this.Body = (Seldalio.Campus.Protocol.UDP.Dalmezo.Body.IBase)obj;
            return true;
        }
    }
}
