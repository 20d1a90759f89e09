namespace bbtPublic
{
    /// <summary>State of the screen recorder, shared by the recorder window and TeachMain.</summary>
    public static class RecordInterface
    {
        public enum RecordStatus
        {
            Unstart,
            未录制,
            正在录制,
            录制暂停,
            录制完成
        }

        public static RecordStatus Status = RecordStatus.Unstart;
    }
}
