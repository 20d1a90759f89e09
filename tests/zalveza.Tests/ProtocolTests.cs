/*
 * Checks the protocol library's encoders and decoders against hand-built strings. It covers
 * fixed-width datagram packages, device report bodies and their replies, framed hex messages with
 * check bytes, heartbeat replies, the answer-card receiver read over HID, its frame decoder, and
 * the web-service upload proxies. Most tests either build an object, serialize it and compare the
 * result with an expected string, or parse a string and read fields back. Worked numbers in the
 * comments below trace how lengths and check bytes are derived.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Seldalio.Campus.Protocol;
using Seldalio.Campus.Protocol.Com.Obrino;
using Seldalio.Campus.Protocol.Hid;
using Seldalio.Campus.Protocol.Http.Cdma.Request;
using Seldalio.Campus.Protocol.Http.Garrerio.Ser2Term;
using Seldalio.Campus.Protocol.Http.Garrerio.Term2Ser;
using Seldalio.Campus.Protocol.UDP.Dalmezo;
using Seldalio.Campus.Protocol.UDP.Dalmezo.Body;
using Seldalio.Campus.Protocol.UDP.Dalmezo.Re;
using Seldalio.Campus.Protocol.Wes.Chongq;
using Seldalio.Campus.Protocol.Wes.Chongq.Mod;
using Seldalio.Campus.Protocol.Wes.Guog;
using Seldalio.Campus.Protocol.Wes.Local;
using Xunit;
using SeldalioReq = Seldalio.Campus.Protocol.Http.Seldalio.Request;
using SeldalioRes = Seldalio.Campus.Protocol.Http.Seldalio.Response;

namespace zalveza.Tests
{
    // One class: the sequence counter, the HID handle and the card-file setting are static.
    public class ProtocolTests
    {
        [Fact]
        public void Dalmezo_BuildsCommandsWithFieldsPaddedAndInOrder()
        {
            // Integer zero-filled, Gather fields written row by row, header (length, code, seq) in front
            Package down = new Package { Body = new BCardDown { DownNum = "2", CardID = "C1,C2", StuID = "S1,S2", ClassName = "K1,K2" } };
            string s = down.LsString();
            // Total length 0146, code F1, the current four-digit sequence number, count 02, then
            // for each row card 18, student 18 and class 31 wide: 6 + 4 + 2 + 2 × 67 = 146.
            Assert.Equal("0146F1" + down.Head.Seq_no.Value + "02" + "C1".PadRight(18) + "S1".PadRight(18) + "K1".PadRight(31)
                + "C2".PadRight(18) + "S2".PadRight(18) + "K2".PadRight(31), s);
            // Serializing twice gives the same string, so LsString reuses the sequence number it
            // already has.
            Assert.Equal(s, down.LsString());
            // a String field keeps its byte width with multi-byte characters; the length counts bytes
            string del = new Package { Body = new BClassDel { DownNum = "1", ClassName = "三年级2班" } }.LsString();
            // 43 bytes are 10 of header, 2 of count and 31 for the class field, measured in the
            // default code page even though the name has fewer characters.
            Assert.Equal(43, Encoding.Default.GetByteCount(del));
            Assert.Equal("0043F5", del.Substring(0, 6));
        }

        [Fact]
        public void Dalmezo_ParsesDatagramsInTurn()
        {
            // Length 0079 is 10 of header plus three 18-wide fields, a 14-digit time and a
            // 1-character flag; the code is 08 and the sequence is 0007.
            string attend = "0079080007" + "DEV1".PadRight(18) + "CARD1".PadRight(18) + "STU1".PadRight(18) + "20240131080000" + "1";
            string left;
            Package p = new Package();
            // Three datagrams back to back: ConBody consumes the first by its stated length and
            // returns the rest through left.
            Assert.True(p.ConBody(attend + "0010050008" + "0011F100091", out left));
            Assert.Equal("0007", p.Head.Seq_no.Value);
            Assert.Equal("CARD1", ((BStudentAttend)p.Body).CardID.Trim());
            p = new Package();
            Assert.True(p.ConBody(left, out left));
            Assert.Equal("05", p.Head.Fno);
            // A header-only datagram, length 0010 with code 05, parses with no body.
            Assert.Null(p.Body);
            p = new Package();
            Assert.True(p.ConBody(left, out left));
            // The third datagram, length 0011 with code F1, carries the one-character result 1.
            Assert.Equal("1", ((RResult)p.Body).ResultCode);
            Assert.Equal("", left);
            // A datagram cut shorter than its stated length is refused.
            Assert.False(new Package().ConBody(attend.Substring(0, 40), out left));
            // the length and the field widths count bytes of the default code page
            string stu = "学生".PadRight(20 - Encoding.Default.GetByteCount("学生"));
            p = new Package();
            Assert.True(p.ConBody(attend.Replace("STU1".PadRight(18), stu) + "0011F100091", out left));
            // The field boundaries hold in bytes, so the next datagram is left intact in left.
            Assert.Equal(new[] { "学生", "0011F100091" }, new[] { ((BStudentAttend)p.Body).StuID.Trim(), left });
        }

        [Fact]
        public void SequenceNumbersCountTo9999ThenWrapThroughZero()
        {
            // Each new Package takes the next number from the shared counter.
            int first = int.Parse(new Package().Head.Seq_no.Value);
            Assert.Equal((first + 1) % 10000, int.Parse(new Package().Head.Seq_no.Value));
            // Spins until G_Fno returns 9999; each read advances the counter, so the next two
            // reads give 0000 and 0001.
            while (BaseParam.G_Fno != "9999") { }
            Assert.Equal("0000", BaseParam.G_Fno);
            Assert.Equal("0001", BaseParam.G_Fno);
        }

        [Fact]
        public void Seldalio_ParsesDeviceBodiesAndBuildsReplies()
        {
            var report = new SeldalioReq.RequestSinglePointReport { SerialNumber = "000123" };
            report.SetProperties("AE22.5N113.9T0800@1");
            // The body yields latitude, longitude and report type in separate properties.
            Assert.Equal(new[] { "22.5", "113.9", "1" }, new[] { report.lat, report.lng, report.ReportType });
            // TransID is the serial number read as an integer, so 000123 gives 123.
            Assert.Equal(123, report.TransID);
            SeldalioRes.Response reply = new SeldalioRes.ResponseSetMode { ModeAndTime = "1", GPSModeCycle = "60", CIModeCycle = "120", SilentModeCycle = "0" };
            Assert.Equal("12", reply.TypeCode);
            // Each mode field is followed by @, including the last one.
            Assert.Equal("1@60@120@0@", reply.GetMessageString());
        }

        [Fact]
        public void Cdma_FramesParametersAndReadsLocations()
        {
            // length, label, value hex, check byte = two's complement of the byte sum; then each 7E byte is escaped as 7D02, 7D as 7D01
            Assert.Equal("7E00110103616263C57E", new RSetParameters { Content = "0103-abc" }.GetMessageString());
            // The value ~ is byte 7E and is sent as 7D02; the check byte 0D is the complement of
            // 00+10+01+03+7E+61 = F3.
            Assert.Equal("7E001001037D02610D7E", new RSetParameters { Content = "0103-~a" }.GetMessageString());
            // The label 07E0 is the bytes 07 E0 and holds no 7E, so only the value } (7D) is
            // escaped, as 7D01; the check byte is 8D, from 0F+07+E0+7D = 173.
            Assert.Equal("7E000f07E07D018D7E", new RSetParameters { Content = "07E0-}" }.GetMessageString());
            UpLocation loc = new UpLocation();
            loc.SetProperties("11xxxx13800138000xxxxx05xxxx1234562234567811345678100931000180250700000000000000");
            Assert.Equal(new[] { "13800138000", "22345678", "11345678", "31", "07" }, new[] { loc.PhoneNumber, loc.Lat, loc.Lng, loc.LDate, loc.GPSNumber });
        }

        [Fact]
        public void Garrerio_BuildsHeartbeatReplyAndReadsTerminalContent()
        {
            SerRes beat = new SerHeadBeat { SerialNumber = "0001", DeviceID = "DEV1", ChkCode = "9B" };
            // The reply is the prefix and serial, the device ID padded to 18, then a tail that
            // ends in the given check code.
            Assert.Equal("TPJ0001" + "DEV1".PadRight(18) + "0002109B", beat.GetMessageString());
            TermReq back = new TermReadBack();
            back.SetProperties("TPJ0002" + "DEV1".PadRight(18) + "0008F1" + "VER1.0" + "5C");
            // Content keeps the trailing 5C along with VER1.0.
            Assert.Equal("VER1.05C", ((TermReadBack)back).Content);
        }

        [Fact]
        public void Hid_ReadsAndDecodesAnswerCardsFromTheReceiver()
        {
            // Names the card file the receiver serves; here it is set before the device is opened.
            Environment.SetEnvironmentVariable("SLABHIDTOUART_CARDS", "ProtocolCards.txt");
            Assert.NotEqual("", GarrerioAPI.HID_GetDeviceNo());
            Assert.True(GarrerioAPI.HID_CheckState());
            // HID_Send returns 0 for the read command; the result is then decoded to JSON with
            // single-quoted keys.
            Assert.Equal(0, GarrerioAPI.HID_Send(StuLsData.CMD));
            string js = GarrerioAPI.HID_GetTransString(GarrerioAPI.HID_GetResultString());
            // five cards: a frame of four, then a frame of one
            Assert.Equal(new[] { "0000000A", "0000000B", "0000000C", "0000000D", "0000000E" },
                Regex.Matches(js, "'cardId':'(\\w+)'").Cast<Match>().Select(m => m.Groups[1].Value));
            // An unanswered question appears as an empty string; it is not left out.
            Assert.Contains("'q1':'AC','q2':'BD','q3':'','q4':'A'", js);
            // The closing }] shows this card is the last in the array; an answer can hold a tick
            // mark as well as letters.
            Assert.Contains("'q1':'ABCDEF','q2':'','q3':'','q4':'','q5':'','q6':'','q7':'','q8':'','q9':'','q10':'√'}]", js);
            Assert.True(GarrerioAPI.HID_Close());
            // After HID_Close, the state check reports the device as not available.
            Assert.False(GarrerioAPI.HID_CheckState());
        }

        [Fact]
        public void TransData_ReadsOneFrameOfSeveralCardsAndLeavesTheRest()
        {
            // head, address, 000E bytes follow: status 61, 2 cards of code 4, topic 1, one answer mask
            string hex = "0AFF000E6102" + "000000010103" + "0000000203C0" + "0AFF00";
            // Trans takes the string by ref, removes one whole frame and leaves the bytes after
            // it; 000E = 14 bytes, which is 2 for status and count plus two 6-byte card records.
            StuLsData f = TransData.Trans(ref hex);
            Assert.Equal("0AFF00", hex);
            Assert.Equal(new[] { "00000001", "00000002" }, f.StuDatas.Select(d => d.CardCode));
            // With topic type 01 the mask 03 reads AB; with type 03 the mask C0 reads ×√.
            Assert.Equal(new[] { "AB", "×√" }, f.StuDatas.Select(d => d.Datas.Single().Ans));
            Assert.Equal("03", f.StuDatas[1].TopicType);
            // The remainder 0AFF00 is too short for a frame, so Trans returns null and clears the
            // string.
            Assert.Null(TransData.Trans(ref hex));
            Assert.Equal("", hex);
        }

        [Fact]
        public void HidV_DecodesAnswerMaskAndChecksEachRecord()
        {
            // 0A+FF+02+9A = 1A5, low byte A5, two's complement 5B; 35 alone gives CB.
            Assert.Equal("5B", GarrerioAPI.CheckSum(new byte[] { 0x0A, 0xFF, 0x02, 0x9A }));
            Assert.Equal("CB", GarrerioAPI.CheckSum(new byte[] { 0x35 }));
            // 15-byte records: card at bytes 5-9, answer mask at 10, ver at 11, check byte of bytes 0-13 at 14
            string js = GarrerioAPI.HID_GetTransString_V("0000000000" + "0000000001" + "05" + "01" + "0000" + "F9"
                + "0000000000" + "0000000002" + "C0" + "01" + "0000" + "00" + "0000");
            Assert.Contains("'cardId':'0000000001',", js);
            Assert.Contains("'answer':'AC','ver':'01','msg':'成功'},", js);
            Assert.Contains("'answer':'×√','ver':'01','msg':'数据校验异常'},", js);
            Assert.Equal(2, Regex.Matches(js, "cardId").Count);
        }

        [Fact]
        public void Wes_UploadsGoThroughTheProxyDlls()
        {
            // Removes the files these calls write, so the assertions see only this run's output.
            File.Delete("upload.txt");
            File.Delete("AccessRecordSyncV2.txt");
            Assert.Equal(1, new upload().AttendanceUp(new object[] { "{'cardId':'1'}" }));
            Assert.Equal(2, new upload().DeviceWarningUp(new object[] { "low power" }));
            Assert.Equal("low power", new WcfHTTPService().GetData(new object[] { "DeviceWarningUp" }));
            AccessRecordSyncV2 sync = new AccessRecordSyncV2();
            // ConsArray converts the list into the proxy assembly's array type and returns it as
            // object.
            object arr = sync.ConsArray(new List<AccessRecord> {
                new AccessRecord { DeviceID = "D1", CardID = "C1", CardTime = "20240131080000", CardType = "1" },
                new AccessRecord { DeviceID = "D1", CardID = "C2", CardTime = "20240131080100", CardType = "0" } });
            CardRecordSyncResult r = sync.CardRecordSyncV2(new object[] { arr });
            Assert.Equal(0, r.ResultCode);
            Assert.Equal("2 saved", r.ResultMsg);
            // Each saved line is tab-separated: transaction ID, device, card, time and type.
            Assert.Contains(r.TransactionID + "\tD1\tC2\t20240131080100\t0", File.ReadAllText("AccessRecordSyncV2.txt"));
            // a result whose texts are unset comes back as it is
            r = sync.ConsResult(Activator.CreateInstance(System.Reflection.Assembly.LoadFrom("AccessRecordSyncV2.dll").GetType("Seldalio.CardRecordSyncResult")));
            Assert.Null(r.ResultMsg ?? r.TransactionID ?? r.TimeStamp);
        }
    }
}
