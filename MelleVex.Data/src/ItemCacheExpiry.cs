using System.ComponentModel;

namespace MelleVex.Data
{
    /// <summary>
    /// Represents how long an item is stored in the cache.
    /// </summary>
    public enum ItemCacheExpiry
    {
        /// <summary>
        /// Will ensure that the file will be download even if cached already.
        /// </summary>
        [Description("Always")]
        Always,
        /// <summary>
        /// Will ensure the file is never cached.
        /// </summary>
        [Description("Never")]
        Never,
        /// <summary>
        /// Will ensure the file is stored for five minutes.
        /// </summary>
        [Description("Five Minutes")]
        FiveMinutes,
        /// <summary>
        /// Will ensure the file is stored for ten minutes.
        /// </summary>
        [Description("Ten Minutes")]
        TenMinutes,
        /// <summary>
        /// Will ensure the file is stored for one hour.
        /// </summary>
        [Description("One Hour")]
        OneHour,
        /// <summary>
        /// Will ensure the file is stored for two hours.
        /// </summary>
        [Description("Two Hours")]
        TwoHours,
        /// <summary>
        /// Will ensure the file is stored for three hours.
        /// </summary>
        [Description("Three Hours")]
        ThreeHours,
        /// <summary>
        /// Will ensure the file is stored for five hours.
        /// </summary>
        [Description("Five Hours")]
        FiveHours,
        /// <summary>
        /// Will ensure the file is stored for ten hours.
        /// </summary>
        [Description("Ten Hours")]
        TenHours,
        /// <summary>
        /// Will ensure the file is stored for twenty-four hours.
        /// </summary>
        [Description("One Day")]
        TwentyFourHours,
        /// <summary>
        /// Will ensure the file is stored for one week.
        /// </summary>
        [Description("One Week")]
        OneWeek
    }
}
