/*
 * Plain data holder for one access record, with device ID, card ID, card time and card type each
 * stored as a string behind get/set. ConsArray in AccessRecordSyncV2 copies these four values by
 * name into the runtime-loaded record type.
 */
namespace Seldalio.Campus.Protocol.Wes.Chongq.Mod
{
    public class AccessRecord
    {
        private string deviceIDField;

        private string cardIDField;

        private string cardTimeField;

        private string cardTypeField;

        public string DeviceID
        {
            get
            {
                return this.deviceIDField;
            }
            set
            {
                this.deviceIDField = value;
            }
        }

        public string CardID
        {
            get
            {
                return this.cardIDField;
            }
            set
            {
                this.cardIDField = value;
            }
        }

        /// <summary>
        /// The card time is kept as text, and no date format is checked or applied here.
        /// </summary>
        public string CardTime
        {
            get
            {
                return this.cardTimeField;
            }
            set
            {
                this.cardTimeField = value;
            }
        }

        public string CardType
        {
            get
            {
                return this.cardTypeField;
            }
            set
            {
                this.cardTypeField = value;
            }
        }
    }
}
