/*
 * Nests a day enum numbering Mon through Sun as 1 to 7, with None as 0 and Other as 8.
 */
namespace TelmeNo.Helper
{
    public class CommonEnums
    {
        public CommonEnums()
        {
        }

        public enum DayTypes
        {
            None = 0,
            Mon = 1,
            Tue = 2,
            Wed = 3,
            Thu = 4,
            Fri = 5,
            Sat = 6,
            Sun = 7,
            Other = 8
        }
    }
}
