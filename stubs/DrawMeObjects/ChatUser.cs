// Stand-in for DrawMeObjects (the data objects of the DrawMe ink-sharing WCF service, not served):
// the user that joins a drawing session, as the client creates it.
using System.Runtime.Serialization;

namespace DrawMeObjects
{
    [DataContract]
    public class ChatUser
    {
        [DataMember]
        public string UserId { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string MachineName { get; set; }

        [DataMember]
        public int ProcessId { get; set; }

        /// <summary>True when this user's process hosts the DrawMe service.</summary>
        [DataMember]
        public bool IsServer { get; set; }

        public ChatUser(string userId, string userName, string machineName, int processId, bool isServer)
        {
            UserId = userId;
            UserName = userName;
            MachineName = machineName;
            ProcessId = processId;
            IsServer = isServer;
        }
    }
}
