namespace ClassroomQuiz.Command
{
    /// <summary>
    /// Bar colours of the answer charts, as hex RGB without '#'. The charts colour their n-th bar
    /// with entry n (from 1), so entry 0 is not used; there is a colour for each of the 63 answer
    /// combinations of six options.
    /// </summary>
    public static class ColorHelper
    {
        public static readonly string[] arr_FCColors =
        {
            "FFFFFF",
            "4F81BD", "C0504D", "9BBB59", "8064A2", "4BACC6", "F79646", "2C4D75", "772C2A",
            "5F7530", "4D3B62", "276A7C", "B65708", "729ACA", "CD7371", "AFC97A", "9983B5",
            "6FBDD1", "F9AB6B", "3A679C", "9F3B38", "7E9D40", "664F83", "358EA6", "F3740B",
            "95B3D7", "D99694", "C3D69B", "B2A1C7", "92CDDC", "FAC090", "1F77B4", "FF7F0E",
            "2CA02C", "D62728", "9467BD", "8C564B", "E377C2", "7F7F7F", "BCBD22", "17BECF",
            "AEC7E8", "FFBB78", "98DF8A", "FF9896", "C5B0D5", "C49C94", "F7B6D2", "C7C7C7",
            "DBDB8D", "9EDAE5", "393B79", "637939", "8C6D31", "843C39", "7B4173", "5254A3",
            "8CA252", "BD9E39", "AD494A", "A55194", "6B6ECF", "B5CF6B", "E7BA52"
        };
    }
}
