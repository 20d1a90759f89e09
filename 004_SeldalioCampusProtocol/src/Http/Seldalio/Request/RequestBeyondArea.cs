/*
 * Request of type "42" whose content is four fields separated by '@'; SetProperties parses the
 * first two as integers and keeps the others as strings.
 */
namespace Seldalio.Campus.Protocol.Http.Seldalio.Request {
    
    public class RequestBeyondArea : Request {
        
        /// <remarks/>
        public int CardType {
            get;
            set;
        }
        
        /// <remarks/>
        public int Leave {
            get;
            set;
        }

        /// <remarks/>
        public string Location {
            get;
            set;
        }
        
        /// <remarks/>
        public string AreaID {
            get;
            set;
        }

        public override string TypeCode {
            get { return "42"; }
        }

        public override void SetProperties(string messageContent) {
            // For example, "1@0@X@A1" sets CardType 1, Leave 0, Location "X" and AreaID "A1";
            // fewer than four fields throws, and extra fields are ignored.
            string[] ss = messageContent.Split('@');
            CardType = System.Int32.Parse(ss[0]);
            Leave = System.Int32.Parse(ss[1]);
            Location = ss[2];
            AreaID = ss[3];
            
        }

    }

}
