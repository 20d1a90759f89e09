using System;

namespace bbtPublic
{
    /// <summary>The paid items (features) of the logged-in user.</summary>
    public static class UserItemsClass
    {
        /// <summary>Item of the guided-learning (导学) and exercise packages.</summary>
        public const string LearnersDong = "LearnersDong";
        /// <summary>Item of the pad interaction (homework to the pads).</summary>
        public const string PadHuDong = "PadHuDong";

        /// <summary>Loads the user's items from the platform.</summary>
        public static void GetUserItems(string userId)
        {
            throw new NotImplementedException();
        }

        public static bool IsItemsHave(string item)
        {
            throw new NotImplementedException();
        }
    }
}
