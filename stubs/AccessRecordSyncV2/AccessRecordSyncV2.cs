// Stand-in for AccessRecordSyncV2.dll, the SOAP proxy of the "Chongq" card-record sync service.
// CardRecordSyncV2 appends the records to AccessRecordSyncV2.txt in the current directory and answers with a
// result: code 0 and the count saved, or code 1 when no record came.
using System;
using System.IO;
using System.Linq;

namespace Seldalio
{
    public class AccessRecord
    {
        public string DeviceID { get; set; }
        public string CardID { get; set; }
        public string CardTime { get; set; }
        public string CardType { get; set; }
    }

    public class CardRecordSyncResult
    {
        public int ResultCode { get; set; }
        public string ResultMsg { get; set; }
        public string TransactionID { get; set; }
        public string TimeStamp { get; set; }
    }

    public class AccessRecordSyncV2
    {
        public CardRecordSyncResult CardRecordSyncV2(AccessRecord[] records)
        {
            CardRecordSyncResult r = new CardRecordSyncResult
            {
                TransactionID = Guid.NewGuid().ToString("N"),
                TimeStamp = DateTime.Now.ToString("yyyyMMddHHmmss")
            };
            if (records == null || records.Length == 0)
            {
                r.ResultCode = 1;
                r.ResultMsg = "no record";
                return r;
            }
            File.AppendAllLines("AccessRecordSyncV2.txt", records.Select(a =>
                string.Join("\t", r.TransactionID, a.DeviceID, a.CardID, a.CardTime, a.CardType)));
            r.ResultMsg = records.Length + " saved";
            return r;
        }
    }
}
